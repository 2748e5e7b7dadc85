/*
 * Toggles the player's Facebook link in response to an injected signal. An already logged-in
 * player is asked to confirm and then logged out; anyone else is logged in. Both paths show a
 * blocking transition modal before the async auth call, and every callback branch closes it again.
 * A first Facebook login claims the configured link rewards and opens the reward screen, while
 * later logins go through a cloud-save conflict check. A null or unsuccessful auth result shows a
 * no-connection notice.
 */
using System.Linq;
using Fentaza.Auth;
using Fentaza.CloudSave;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.GlobalSignal;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

namespace Dreamscapes.UI
{
    public class LoginFacebookViewController : MonoBehaviour
    {
        [Inject] private LoginFacebookSignal facebookLogin = null;
        [Inject] private UIEvent _uiEvent = null;
        [Inject] private ICloudSaveService _cloudSaveService = null;
        [Inject] private RewardClaimerSystem _rewardClaimerSystem = null;
        [Inject] private RewardSpriteData rewardSpriteData = null;
        [Inject] private GameConfigGetter _gameConfigGetter = null;
        [Inject] private BookKeepingRewardData bookKeepingRewardData = null;
        [Inject] private GetRewardSignal rewardSignal = null;

        private const string SERVICE_ERROR_MODAL_NAME = "cloud-save-service-error";

        private void OnEnable()
        {
            // Paired with the Unlisten in OnDisable, so the handler only reacts to the signal
            // while this object is active.
            facebookLogin.Listen(OnFacebookButtonClick);
        }

        private void OnDisable()
        {
            facebookLogin.Unlisten(OnFacebookButtonClick);
        }

        private void OnFacebookButtonClick()
        {

            // The same button both links and unlinks, and the auth state at click time picks
            // which.
            if (TTAuth.Instance.IsFacebookLoggedIn == true)
            {
                LogoutFacebook();
            }
            else
            {
                LoginFacebook();
            }
        }

        private void LogoutFacebook()
        {
            var modalStruct = new ModalStruct("confirm-logout");
            // Nothing is logged out until the confirm modal's yes handler runs.
            modalStruct.onYesButtonClicked += () =>
            {
                // Blocks input while the async logout is pending.
                _uiEvent.ShowModal(EnumState.Transition_BlockerModal);

                TTAuth.Instance.LogoutFacebook((result) =>
                {
                    if (result != null && result.IsSuccess == true)
                    {
                        Debug.Log("Player logged out of facebook");
                        _uiEvent.CloseModal();
                        // Once the Facebook session ends, the player is signed in again through
                        // the plain Login call.
                        TTAuth.Instance.Login();
                    }
                    else
                    {
                        _uiEvent.CloseModal();
                        // A null result takes this same failure path as an unsuccessful one.
                        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct("notif-no-connection"));
                        Debug.Log("Logout failed");
                    }
                });
            };

            // The yes handler is attached before the modal opens, so the click is already wired
            // when it is shown.
            _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, modalStruct);
            return;

        }

        private void LoginFacebook()
        {
            _uiEvent.ShowModal(EnumState.Transition_BlockerModal);

            TTAuth.Instance.LoginWithFacebook((result) =>
            {
                if (result != null && result.IsSuccess == true)
                {
                    // The blocker is closed before the reward screen opens, and the conflict check
                    // is skipped on this path.
                    if (result.IsFirstLogin == true)
                    {
                        //because we will open a window to show the changes after connect with facebook.
                        _uiEvent.CloseModal();
                        ClaimFirstFacebookLinkReward();
                        return;
                    }
                    // The helper receives the check's error, and its completion callback is the
                    // only place the blocker closes on this path.
                    _cloudSaveService.CheckDataConflict((error) =>
                    {
                        CloudSaveDataHelper.ResolveDataConflict(error, _cloudSaveService, _uiEvent, () =>
                        {
                            _uiEvent.CloseModal();
                        });
                    });
                }
                else
                {
                    if(result == null)
                    {
                        // Logged as an error so it stands out from an ordinary failed login.
                        Debug.LogError("FB Login result is null");
                    }
                    _uiEvent.CloseModal();
                    _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct("notif-no-connection"));
                    Debug.Log("Login failed");
                }
            });
        }

        private void ClaimFirstFacebookLinkReward()
        {
            // Rewards are claimed first, then converted for display and stored, and the reward
            // screen opens after that.
            var rewardsList = _gameConfigGetter.GameConfig_Rewards_GetFirstFacebookLinkRewards();

            _rewardClaimerSystem.ClaimRewardList(rewardsList);

            //get the converted list

            var uiconvertList = rewardSpriteData.ConvertRewardsToRewardViewDatas(rewardsList.Cast<IRewardData>().ToList());

            //then send to statemodel (save just in case)

            bookKeepingRewardData.SetRewardTitle("UI-new/window/title/connect");
            bookKeepingRewardData.SetRewardViewData(uiconvertList);
            // The reward screen reads the title and view data stored just above, so both must be
            // set before this state change.
            _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu_Reward);

            // Fires only after the claim and screen change.
            rewardSignal.Fire();
        }
    }
}
