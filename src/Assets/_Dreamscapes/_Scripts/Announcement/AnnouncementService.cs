/*
 * Loads the game's announcements during the initial load and routes each one into the bookkeeping
 * stores and game systems that use it. StartDownloadAnnouncements first merges the bundled local
 * announcements. It then fetches remote announcements: a manifest is downloaded, decrypted if
 * needed, parsed, and the entry for today is picked, after which its announcement bodies are
 * downloaded. The results are filtered and applied, and any missing periodic challenge levels are
 * downloaded last. Each stage reports progress through the shared ProgressNotifier via
 * UpdateProgress and fires the config stream signals, so that notifier must be created before the
 * first stage runs.
 */
using Zenject;
using UniRx;
using Fentaza;
using PlayFab;
using PlayFab.ClientModels;
using System.Collections.Generic;
using UnityEngine;
using System;
using Newtonsoft.Json;
using Fentaza.Auth;
using Fentaza.Dreamscapes;

public class AnnouncementService {
	/// <summary>
	/// Receives the applied results: local announcements, general announcements, reward, challenge,
	/// win-streak and gown-event widgets and data. IsAnnouncementDataExists is read from it to skip
	/// the whole load.
	/// </summary>
	[Inject] BookKeepingLoadData bookKeepingLoadData;
    [Inject] BookKeepingAnalyticsData bookKeepingAnalyticsData;
	[Inject] BookKeepingPlayerData bookKeepingPlayerData;
	[Inject] PlayerDataManager playerDataManager;
	[Inject] PlayerIAPDataMutator playerIAPDataMutator;
	[Inject] RemoteAssetsConfig remoteAssetsConfigs;
	/// <summary>
	/// Decrypts the manifest when remote asset encryption is enabled.
	/// </summary>
	[Inject] SollerioCrypto crypto;
	[Inject] AssetLoader assetLoader;
	/// <summary>
	/// Decides whether the manifest entry is matched against the server's date or a custom date.
	/// </summary>
	[Inject] AnnouncementDateData announcementDateData;
	[Inject] AppEnvironmentData appEnvironmentData;
	[Inject] PeriodicChallengeSystem periodicChallengeSystem;
	[Inject] PatchLevelDataManifestSystem patchLevelDataManifestSystem;
    [Inject] GlobalWinStreakRewardSystem globalWinStreakRewardSystem;
    [Inject] GlobalWinLevelRewardSystem globalWinLevelRewardSystem;
	[Inject] SegmentedOfferSystem segmentedOfferSystem;

    [Inject] InitialLoadSignal.AnnouncementSystemSignal.ConfigStream_Start_Signal configStream_Start_Signal;
    [Inject] InitialLoadSignal.AnnouncementSystemSignal.ConfigStream_Success_Signal configStream_Success_Signal;
    [Inject] InitialLoadSignal.AnnouncementSystemSignal.ConfigStream_Error_Signal configStream_Error_Signal;
    [Inject] InitialLoadSignal.AnnouncementSystemSignal.ConfigStream_Progress_Signal configStream_Progress_Signal;
    [Inject] InitialLoadSignal.AnnouncementSystemSignal.ConfigStream_End_Signal configStream_End_Signal;

    [Inject] PeriodicChallengeSignal.PeriodicLevelCheckSignal periodicLevelCheckSignal;
	[Inject] PeriodicChallengeSignal.PeriodicLevelCheckResultSignal periodicLevelCheckResultSignal;
	[Inject] PeriodicChallengeSignal.PeriodicLevelUpdateConditionSignal periodicLevelUpdateConditionSignal;

    /// <summary>
    /// Shared step counter for the loading screen; each UpdateProgress call advances it by one step
    /// and broadcasts it.
    /// </summary>
    private ProgressNotifier progress;
    private bool announcementDownloaded;

    /// <summary>
    /// Entry point of the load; the returned observable emits one Unit and then completes when the
    /// whole pipeline has finished. If announcement data already exists, it completes at once
    /// without downloading anything.
    /// </summary>
    public IObservable<Unit> StartDownloadAnnouncements() {

        configStream_Start_Signal.Fire();

        if (bookKeepingLoadData.IsAnnouncementDataExists) {

            // Reuses the progress field here, which is only created in the other branch, so a
            // notifier from an earlier run must already exist.
            progress.Complete(LocalizationWrapper.GetSplashTranslation(InitialLoadConstant.AnnouncementLoadProgressEnum.INIT_LOAD_ANNOUNCEMENT_COMPLETE.ToString(), true));
            configStream_Progress_Signal.Fire(progress);
            configStream_End_Signal.Fire();

            return Observable.Return(Unit.Default);
        } else {
            // init progress 
            progress = new ProgressNotifier(11, 0, InitialLoadConstant.AnnouncementLoadProgressEnum.INIT_LOAD_ANNOUNCEMENT.ToString());
            UpdateProgress(InitialLoadConstant.AnnouncementLoadProgressEnum.INIT_LOAD_ANNOUNCEMENT.ToString());

            return Observable.Create<Unit>(
                (obs) => {
                    // Stages run strictly in sequence: local data first, then remote or
                    // development data, filtering, applying, and finally the level downloads. Each
                    // SelectMany result selector carries the earlier values forward in an
                    // anonymous object, so the last stage can still reach the filtered data.
                    PopulateLocalAnnouncementData()
                    .SelectMany(
                        (Unit localAnnouncementData) => {
                            return GetAnnouncementDataBasedOnAppENV();
                        }, (Unit localAnnouncementData, AnnouncementData announcementData) => {
                            return new {localAnnouncementData = localAnnouncementData, announcementData = announcementData};
                        }
                    )
                    .SelectMany(
                        (a) => {
                            return FilterAnnouncementData(a.announcementData);
                        }, (a, filteredAnnouncementData) => {
                            return new {a = a, filteredAnnouncementData = filteredAnnouncementData};
                        }
                    )
                    .SelectMany(
                        (a) => {
                            return ApplyAnnouncementData(a.filteredAnnouncementData);
                        }, (a, applyedAnnouncement) => {
                            return new {a = a, applyedAnnouncement = applyedAnnouncement};
                        }
                    )
                    .SelectMany(
                        (a) => {
                            // Runs after ApplyAnnouncementData so that the challenges have already
                            // been registered before their levels are fetched.
                            return DownloadAndSavePeriodicChallengeLevel(a.a.filteredAnnouncementData);
                        }, (a, savedPeriodicChallengeLevel) => {
                            return savedPeriodicChallengeLevel;
                        }
                    )
                    .Finally(() => {
                        progress.Complete(LocalizationWrapper.GetSplashTranslation(InitialLoadConstant.AnnouncementLoadProgressEnum.INIT_LOAD_ANNOUNCEMENT_COMPLETE.ToString(), true));
                        configStream_Progress_Signal.Fire(progress);
                        configStream_End_Signal.Fire();
                        obs.OnNext(Unit.Default);
                        obs.OnCompleted();
                    })
                    .Subscribe(
                        (result) => {
                            configStream_Success_Signal.Fire();
                        } , (Exception ex) => {
                            configStream_Error_Signal.Fire(new InitialLoadError(ex));
                            obs.OnError(ex);
                        }
                    );
                    // Returning Disposable.Empty means that disposing the outer subscription does
                    // not stop the inner chain.
                    return Disposable.Empty;
                }
            );
        } 
    }

    /// <summary>
    /// Fetches the level data referenced by every periodic challenge announcement, one download at
    /// a time, and records analytics about the check. When the bookkeeping flag says missing levels
    /// should not be downloaded, it records FAIL and completes immediately.
    /// </summary>
    public IObservable<Unit> DownloadAndSavePeriodicChallengeLevel(AnnouncementData announcementData) {
		
		if (!bookKeepingPlayerData.ShouldDownloadMissingLevels) {
			bookKeepingAnalyticsData.periodicLevelUpdateCondition = AnalyticsConst.PeriodicLevelUpdateCondition.FAIL;
			periodicLevelUpdateConditionSignal.Fire();
			return Observable.ReturnUnit();
		} else {
			bookKeepingAnalyticsData.periodicLevelUpdateCondition = AnalyticsConst.PeriodicLevelUpdateCondition.SUCCESS;
			periodicLevelUpdateConditionSignal.Fire();
		}

		// Selects announcements by action type string; their actionData is later cast to
		// PeriodicChallengeActionData, so that type must back every PERIODIC_CHALLENGE action.
		List<Announcement> periodicChallengeAnnouncement = announcementData.FindAll((x) => x.GetAction().type.Equals("PERIODIC_CHALLENGE"));

		return Observable.Create<Unit>((obs => {
            int operationCount = 0;
            int maxIteration = periodicChallengeAnnouncement.Count;
			// With no challenge announcements, no check signal is fired and the observable just
			// emits and completes.
			if(maxIteration > 0){
				bookKeepingAnalyticsData.periodicLevelCheckSource = AnalyticsConst.PeriodicLevelCheckSource.LOADING;
				periodicLevelCheckSignal.Fire();

				List<IObservable<bool>> downloadPeriodicChallengeLevelObs = new List<IObservable<bool>>();
				for (int i = 0; i < maxIteration; i++) {
					PeriodicChallengeActionData periodicChallengeActionData = (PeriodicChallengeActionData)periodicChallengeAnnouncement[i].GetAction().actionData;
					downloadPeriodicChallengeLevelObs.Add(patchLevelDataManifestSystem.DownloadAndSaveMissingLevels(periodicChallengeActionData.periodicChallengeData.levelRewardData));
				}

				// A maxConcurrent of 1 makes Merge subscribe to each download only after the
				// previous one completes. operationCount counts emitted values rather than
				// completions, so the observable finishes once as many values have arrived as
				// there are announcements.
				Observable.Merge(downloadPeriodicChallengeLevelObs, 1).Subscribe((obj) => {
					operationCount++;
					if (operationCount >= maxIteration) {

						// Only the last value decides the result. For example, values true, false,
						// true give SUCCESS, while true, true, false give NO_UPDATE.
						if(obj){
							bookKeepingAnalyticsData.periodicLevelCheckResult = AnalyticsConst.PeriodicLevelCheckResult.SUCCESS;
						}else{
							bookKeepingAnalyticsData.periodicLevelCheckResult = AnalyticsConst.PeriodicLevelCheckResult.NO_UPDATE;
						}
						
						periodicLevelCheckResultSignal.Fire();
						obs.OnNext(Unit.Default);
						obs.OnCompleted();
					}
				}, (err) => {
					obs.OnError(err);
				});
			} else {
				obs.OnNext(Unit.Default);
				obs.OnCompleted();
			}
			
            return Disposable.Empty;
        })).DoOnError((err) => {
			bookKeepingAnalyticsData.periodicLevelCheckResult = AnalyticsConst.PeriodicLevelCheckResult.ERROR;
			periodicLevelCheckResultSignal.Fire();
		});
    }

    #region Core announcement processes

    /// <summary>
    /// PRODUCTION, STAGING and SANDBOX download the remote manifest. DEVELOPMENT, and any value not
    /// listed, get an empty set instead.
    /// </summary>
    private IObservable<AnnouncementData> GetAnnouncementDataBasedOnAppENV () {

		switch (appEnvironmentData.ENV) {
			case AppENV.PRODUCTION:
			case AppENV.STAGING:
			case AppENV.SANDBOX:
                return DownloadAnnouncements();
			case AppENV.DEVELOPMENT:
			default:
				return LoadFromLocalAnnouncement();
		}
	}

    /// <summary>
    /// Loads the bundled announcements, keeps those the player data still allows to be shown, and
    /// appends them to the local announcement store. It emits a single Unit.
    /// </summary>
    private IObservable<Unit> PopulateLocalAnnouncementData() {
        IObservable<Unit> returnObs = GetLocalAnnouncementData().SelectMany((AnnouncementData newAnnouncementData) => {
                    return FilterLocalAnnouncementData(newAnnouncementData);
                }, (AnnouncementData newAnnouncementData, AnnouncementData filteredAnnouncementData) => {
                    return new {newAnnouncementData = newAnnouncementData, filteredAnnouncementData = filteredAnnouncementData};
                }
            )
            .SelectMany((a) => {
                    return ApplyLocalAnnouncementData(a.filteredAnnouncementData);
                }, (a, applyedAnnouncement) => {
                    return applyedAnnouncement;
                }
            );
        return returnObs;
    }

    private IObservable<AnnouncementData> GetLocalAnnouncementData() {

		// Loads every TextAsset under the Resources path "Announcement Local Data"; each file's
		// text becomes one LocalAnnouncement. An empty folder yields an empty set.
		TextAsset[] allLocalAnnouncementData = Resources.LoadAll<TextAsset>("Announcement Local Data");

        AnnouncementData announcementData = new AnnouncementData();
		for (int i = 0, count = allLocalAnnouncementData.Length; i < count; ++i) {
            LocalAnnouncement localAnnouncementData = new LocalAnnouncement(allLocalAnnouncementData[i].text);
            announcementData.Add(localAnnouncementData);
        }

		UpdateProgress(InitialLoadConstant.AnnouncementLoadProgressEnum.LOAD_FROM_LOCAL_ANNOUNCEMENT.ToString());

		return Observable.Return(announcementData);
    }

    /// <summary>
    /// Remote path: manifest text, then today's manifest entry, then the raw JSON of each listed
    /// announcement, then parsed Announcement objects.
    /// </summary>
    private IObservable<AnnouncementData> DownloadAnnouncements() {
        return DownloadAnnouncementManifestData().SelectMany((string manifestRawData) => {
					return ProcessAnnouncementManifestData(manifestRawData);
				}, (string manifestRawData, AnnouncementManifestData announcementManifestData) => {
					return new {manifestRawData = manifestRawData, announcementManifestData = announcementManifestData};
				}
			).SelectMany( (a) => {
					return DownloadAnnouncementDataFromManifest(a.announcementManifestData);
				}, (a, announcementRawData) => {
					return new {a = a, announcementRawData = announcementRawData};
				}
			).SelectMany( (a) => {
					return CreateAnnouncementDataNew(a.announcementRawData);
				}, (a, announcementData) => {
					return announcementData;
				}
			);
    }

    #region download

    /// <summary>
    /// Wraps a single GET of the manifest URL; a failure is re-raised as a plain Exception that
    /// keeps only the message.
    /// </summary>
    private IObservable<string> DownloadAnnouncementManifestData() {

        UpdateProgress(InitialLoadConstant.AnnouncementLoadProgressEnum.START_DOWNLOAD_TITLE_NEWS.ToString());
        return Observable.Create<string>(
            (observer) => {
                    ObservableWWW.Get(remoteAssetsConfigs.AnnouncementManifestURL).Subscribe(
                            (obj) => {
                                observer.OnNext(obj);
                                observer.OnCompleted();
                            },
                            (err) => {
                                observer.OnError(new Exception(err.Message));
                            }
                    );
                return Disposable.Empty;
            }
        );
    }

    /// <summary>
    /// Runs synchronously up to the date filter. A decryption or JSON exception is thrown from
    /// inside SelectMany, which turns it into an error of the chain.
    /// </summary>
    private IObservable<AnnouncementManifestData> ProcessAnnouncementManifestData(string manifestContent) {

        string descriptedManifestData = DecryptAnnouncementManifestData(manifestContent);

        List<AnnouncementManifestData> annoucementManifestDataList = CreateAnnouncementManifestData(descriptedManifestData);

        return FilterAnnouncementManifestData(annoucementManifestDataList);
    }

    private string DecryptAnnouncementManifestData(string manifestContent) {

        UpdateProgress(InitialLoadConstant.AnnouncementLoadProgressEnum.START_DOWNLOAD_TITLE_NEWS.ToString());
        // When encryption is on, the manifest body is expected to be a Base64 string that the
        // crypto service decrypts into JSON text. Otherwise the text is used as is.
        if(remoteAssetsConfigs.IsUsingEncryption){

            string descriptedManifestData = crypto.DecryptFromBase64String(manifestContent);
            return descriptedManifestData;
        } else {

            return manifestContent;
        }
    }

    private List<AnnouncementManifestData> CreateAnnouncementManifestData(string manifestJson) {
        
        UpdateProgress(InitialLoadConstant.AnnouncementLoadProgressEnum.EXTRACT_TITLE_NEWS.ToString());
        // The manifest is a JSON array of entries, each with a date and the ids of the
        // announcements for that day.
        List<AnnouncementManifestData> manifestDataList = JsonConvert.DeserializeObject<List<AnnouncementManifestData>>(manifestJson);
        
        return manifestDataList;
    }

    /// <summary>
    /// Chooses the manifest entry whose calendar date equals the reference date. If no entry
    /// matches, Find returns null, and DownloadAnnouncementDataFromManifest treats null as "no
    /// announcements".
    /// </summary>
    private IObservable<AnnouncementManifestData> FilterAnnouncementManifestData(List<AnnouncementManifestData> announcementManifestDataList) {
		
		UpdateProgress(InitialLoadConstant.AnnouncementLoadProgressEnum.EXTRACT_TITLE_NEWS.ToString());

		return Observable.Create<AnnouncementManifestData>(
			(obs) => {
				AnnouncementManifestData selectedData = null;

				switch(announcementDateData.announcementDateType) {
                    case AnnouncementDateType.SERVER:
						try {

							TTAuth.Instance.GetServerTime(time => {

								if (time.IsSuccess) {

									// The server time's date part is converted to local time and
									// truncated to a date again before matching, so the comparison
									// is by local calendar day.
									DateTime serverDate = time.Time.Date;
									DateTime localServerTime = DateTimeUtility.UTCToLocalTime(serverDate).Date;

									selectedData = announcementManifestDataList.Find(x => x.date.Date.Equals(localServerTime));

									obs.OnNext(selectedData);
									obs.OnCompleted();
								} else {

									obs.OnError(new Exception(time.Error.Message));
								}
							});
						} catch (Exception e) {
							// Catches exceptions thrown synchronously by the GetServerTime call
							// itself; failures reported in its callback go through time.IsSuccess
							// instead.
							obs.OnError(e);
						}
						break;

                    case AnnouncementDateType.CUSTOM:
						// In CUSTOM mode the configured date replaces the server time. Only its
						// date part is compared, without any time zone conversion.
						DateTime serverTime = announcementDateData.announcementCustomDate.Date;
						selectedData = announcementManifestDataList.Find(x => x.date.Date.Equals(serverTime));
						obs.OnNext(selectedData);
						obs.OnCompleted();
                        break;
				}

				return Disposable.Empty;
			}
		);
    }

    /// <summary>
    /// Downloads all announcement bodies listed in the entry at the same time and emits their JSON
    /// once every request has finished.
    /// </summary>
    private IObservable<List<string>> DownloadAnnouncementDataFromManifest(AnnouncementManifestData announcementManifestData) {

        UpdateProgress(InitialLoadConstant.AnnouncementLoadProgressEnum.COMPLETE_DOWNLOAD_TITLE_NEWS.ToString());

        return Observable.Create<List<string>>(
			(obs) => {
				List<string> announcementJson = new List<string>();
				bool announcementManifestDataMissing = false;

				// A null entry or an empty id list both emit an empty list right away, so the
				// pipeline continues with no remote announcements.
				if(announcementManifestData != null) {
					if(announcementManifestData.announcementIds.Length > 0){

						int operationCount = 0;
						int maxIteration = announcementManifestData.announcementIds.Length;
						for (int i = 0; i < maxIteration; ++i) {
							string announcementId = announcementManifestData.announcementIds[i];
							// Finally runs for both successful and failed requests, so the count
							// always reaches maxIteration. For example, with 3 ids where one
							// fails, the list emitted holds 2 bodies. The bodies are added in
							// completion order, not in id order.
							ObservableWWW.Get(remoteAssetsConfigs.GetAnnouncementDataURL(announcementId)).Finally(() => {
									operationCount += 1;
									if (operationCount >= maxIteration) {
										obs.OnNext(announcementJson);
										obs.OnCompleted();
									}
								}).Subscribe(
									(result) => {
										announcementJson.Add(result);
									}, (error) => {
										// A failed announcement is only logged and left out; it
										// does not fail the load.
										Debug.LogErrorFormat("Fetch Announcement Error [{0}] : {1}", announcementId, error.StackTrace);
									}
								);
						};
					}else{
						announcementManifestDataMissing = true;
					}
				} else {
					announcementManifestDataMissing = true;
				}

				if(announcementManifestDataMissing){
					obs.OnNext(announcementJson);
					obs.OnCompleted();
				}

				return Disposable.Empty;
			}
		);
    }

    #endregion

    #region create data dictionary

    /// <summary>
    /// Parses each downloaded JSON body into an Announcement, keeping the list order.
    /// </summary>
    private IObservable<AnnouncementData> CreateAnnouncementDataNew(List<string> announcementJsonList) {
        UpdateProgress(InitialLoadConstant.AnnouncementLoadProgressEnum.CREATE_ANNOUNCEMENT_DATA.ToString());

        AnnouncementData announcementData = new AnnouncementData();

        for (int i = 0; i < announcementJsonList.Count; i++) {
			var json = announcementJsonList[i];
			
            Announcement announcement = new Announcement(json);
            announcementData.Add(announcement);
        }
        return Observable.Return(announcementData);
    }

    /// <summary>
    /// Bridges the PlayFab GetTitleNews callbacks into an observable that emits the news list once,
    /// or an error carrying PlayFab's message.
    /// </summary>
    private IObservable<List<TitleNewsItem>> DownloadPlayFabTitleNews() {

        UpdateProgress(InitialLoadConstant.AnnouncementLoadProgressEnum.START_DOWNLOAD_TITLE_NEWS.ToString());
		return Observable.Create<List<TitleNewsItem>>(
            (obs) => {

                PlayFabClientAPI.GetTitleNews(new GetTitleNewsRequest(), 
					(res) => {

						UpdateProgress(InitialLoadConstant.AnnouncementLoadProgressEnum.COMPLETE_DOWNLOAD_TITLE_NEWS.ToString());

						obs.OnNext(res.News);
						obs.OnCompleted();
					},
					(err) => {

						obs.OnError(new Exception(err.ErrorMessage));
					}
                );
                return Disposable.Empty;
            }
        );
    }

    /// <summary>
    /// Copies out the Body of each news item, keeping the order.
    /// </summary>
    private IObservable<List<string>> ExtractTitleNewsBodies(List<TitleNewsItem> news) {

        UpdateProgress(InitialLoadConstant.AnnouncementLoadProgressEnum.EXTRACT_TITLE_NEWS.ToString());

        List<string> newsBodies = new List<string>();
        for (int i = 0; i < news.Count; i++) {
            string body = news[i].Body;
            newsBodies.Add(body);
        }
        return Observable.Return(newsBodies);
    }

    /// <summary>
    /// Builds an Announcement from each news body, in the same way as CreateAnnouncementDataNew.
    /// </summary>
    private IObservable<AnnouncementData> CreateAnnouncementData(List<string> newsBodies) {

        UpdateProgress(InitialLoadConstant.AnnouncementLoadProgressEnum.CREATE_ANNOUNCEMENT_DATA.ToString());

        AnnouncementData announcementData = new AnnouncementData();
        for (int i = 0; i < newsBodies.Count; i++) {
            string json = newsBodies[i];
            Announcement announcement = new Announcement(json);
            announcementData.Add(announcement);
        }
        return Observable.Return(announcementData);
    }

    #endregion

    #region local saved announcement

    /// <summary>
    /// Used for development and unlisted environments; it only advances progress and emits an empty
    /// set.
    /// </summary>
    private IObservable<AnnouncementData> LoadFromLocalAnnouncement() {

        UpdateProgress(InitialLoadConstant.AnnouncementLoadProgressEnum.LOAD_FROM_LOCAL_ANNOUNCEMENT.ToString());
        return Observable.Return(new AnnouncementData());
    }

    #endregion

    #region filter

    /// <summary>
    /// Keeps only the local announcements that the player data says should still be shown, checked
    /// by announcement id.
    /// </summary>
    private IObservable<AnnouncementData> FilterLocalAnnouncementData(AnnouncementData allData) {

        UpdateProgress(InitialLoadConstant.AnnouncementLoadProgressEnum.FILTER_ANNOUNCEMENT.ToString());

        AnnouncementData filteredData = new AnnouncementData();
        DateTime currentDateTimeUTC = DateTime.UtcNow;
        int currentDay = bookKeepingAnalyticsData.GetDayCount(currentDateTimeUTC);

        for (int i = 0; i < allData.Count; i++) {
            bool shown = true;
            shown = playerDataManager.LocalAnnouncement_ShouldShown(allData[i].GetId());
            if (!shown) {
                continue;
            }
            filteredData.Add(allData[i]);
        }
        return Observable.Return(filteredData);
    }

    /// <summary>
    /// Since shown is never set to false, every entry is copied into the new set unchanged.
    /// </summary>
    private IObservable<AnnouncementData> FilterAnnouncementData(AnnouncementData allData) {

        UpdateProgress(InitialLoadConstant.AnnouncementLoadProgressEnum.FILTER_ANNOUNCEMENT.ToString());

        AnnouncementData filteredData = new AnnouncementData();
        for (int i = 0; i < allData.Count; i++) {
            bool shown = true;
            if (!shown) {
                continue;
            }
            filteredData.Add(allData[i]);
        }
        return Observable.Return(filteredData);
    }

    #endregion

    #region apply

    /// <summary>
    /// Appends to the existing local store rather than replacing it, so calling it twice would add
    /// the entries twice.
    /// </summary>
    private IObservable<Unit> ApplyLocalAnnouncementData(AnnouncementData announcementData) {

        UpdateProgress(InitialLoadConstant.AnnouncementLoadProgressEnum.APPLY_ANNOUNCEMENT_CACHE.ToString());

        for (int i = 0; i < announcementData.Count; i++) {
            bookKeepingLoadData.localAnnouncementData.Add(announcementData[i]);
        }

        if (Debug.isDebugBuild) {
            Debug.Log("Local Announcement : " + bookKeepingLoadData.localAnnouncementData.Count);
        }

        return Observable.ReturnUnit();
    }

    /// <summary>
    /// Routes each remote announcement by the type of its action data. Only types that end with
    /// shouldAdd still true are added to the general announcement list. Every type starts with the
    /// player's shown-today check for the current day count.
    /// </summary>
    private IObservable<Unit> ApplyAnnouncementData(AnnouncementData announcementData) {
		Debug.LogWarning("ApplyAnnouncementData");
        UpdateProgress(InitialLoadConstant.AnnouncementLoadProgressEnum.APPLY_ANNOUNCEMENT_CACHE.ToString());

        DateTime currentDateTimeUTC = DateTime.UtcNow;
        int currentDay = bookKeepingAnalyticsData.GetDayCount(currentDateTimeUTC);
        for (int i = 0; i < announcementData.Count; i++) {
            
            ActionData data = announcementData[i].GetAction().actionData;
            bool shouldAdd = true;
            shouldAdd = playerDataManager.Announcement_ShouldShownToday(announcementData[i].GetId(), currentDay);
            
            if(data is OpenIAPActionData){

                // IAP offers never enter the general list; they go to the segmented offer system
                // only when both the offer date and the purchase count are still valid.
                OfferBundle onlineOffer = OfferBundle.CreateOnlineOffer(announcementData[i]);
                bool isIapDateValid = playerIAPDataMutator.IapOfferBundle_CheckIsIapDateStillValid(onlineOffer);
                bool isBuyCountValid = playerIAPDataMutator.IsBuyIAPCountValid(onlineOffer);

                if(isIapDateValid && isBuyCountValid){
                    segmentedOfferSystem.AddOnlineOffers(announcementData[i]);
                }
                shouldAdd = false;
			} else if(data is GetRewardActionData){

                // Holds true when the reward has not been claimed yet. An unclaimed reward always
                // gets a widget, but it is listed only if it is also shown today.
                bool isRewardClaimed = !playerIAPDataMutator.IsRewardClaimed(announcementData[i].GetId());
                shouldAdd = shouldAdd && isRewardClaimed;

                if(isRewardClaimed){
                    bookKeepingLoadData.AddRewardWidget(announcementData[i]);
                }
			} else if(data is PeriodicChallengeActionData){
				PeriodicChallengeActionData periodicChallengeActionData = (PeriodicChallengeActionData)data;
				bool isDateValid = periodicChallengeActionData.IsDateValid();
				shouldAdd = shouldAdd && isDateValid;

				// A challenge within its dates is registered with the challenge system and given a
				// widget, but it is never listed, because shouldAdd is forced to false afterwards.
				if(isDateValid){

					periodicChallengeSystem.AddPeriodicChallengeData(periodicChallengeActionData);
					bookKeepingLoadData.AddPeriodicChallengeWidget(announcementData[i]);
				}
				shouldAdd = false;
			} else if(data is WinStreakRewardActionData){
				WinStreakRewardActionData winStreakRewardActionData = (WinStreakRewardActionData)data;
				bool isDateValid = winStreakRewardActionData.IsDateValid();
				shouldAdd = shouldAdd && isDateValid;

				// When several win-streak announcements are valid, each overwrites the current id
				// and data, so the last one in the list wins. Unlike challenges, it can also stay
				// in the general list.
				if(winStreakRewardActionData.IsDateValid()){
                    bookKeepingLoadData.currentBloomTheFlowerWinStreakId = announcementData[i].GetId();
                    bookKeepingLoadData.bloomTheFlowerWinStreakData = winStreakRewardActionData;
                    bookKeepingLoadData.AddWinStreakWidget(announcementData[i]);
				}
			} else if(data is WinLevelRewardActionData){
				WinLevelRewardActionData winLevelRewardActionData = (WinLevelRewardActionData)data;
				bool isDateValid = winLevelRewardActionData.IsDateValid();
				shouldAdd = shouldAdd && isDateValid;

                // The gown event follows the same rule of last valid one wins, and it is never
                // listed.
                if(winLevelRewardActionData.IsDateValid()){
                    
                    bookKeepingLoadData.currentGownEventId = announcementData[i].GetId();
                    bookKeepingLoadData.gownEventData = winLevelRewardActionData;
				}

				shouldAdd = false;
				
			}

            if(shouldAdd) {
                bookKeepingLoadData.announcementData.Add(announcementData[i]);
            }
        }

		// The refreshes run after the loop so that both reward systems see the final win-streak
		// and gown-event data.
		globalWinStreakRewardSystem.RefreshWinStreak();
		globalWinLevelRewardSystem.RefreshWinLevelReward();

        if (Debug.isDebugBuild) {
			
            Debug.Log("Total Announcement : " + announcementData.Count);
            Debug.Log("Announcement : " + bookKeepingLoadData.announcementData.Count);
            Debug.Log("Online IAP : " + bookKeepingLoadData.iapOnlineScheduleQueueData.Count);
            Debug.Log("Periodic Challenge : " + periodicChallengeSystem.periodicChallengeData.Count);
        }

        return Observable.ReturnUnit();

    }

    #endregion

    #endregion

    /// <summary>
    /// The message is used as a key and translated before it is shown. Each call moves the shared
    /// progress on by one step and broadcasts it to the loading screen.
    /// </summary>
    private void UpdateProgress(string message) {
        message = LocalizationWrapper.GetSplashTranslation(message, false);
        progress.Increment(1, message);
        configStream_Progress_Signal.Fire(progress);
	}
}
