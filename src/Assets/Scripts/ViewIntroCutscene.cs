/*
 * Plays the intro story as a series of pages, each a sprite with dialogue lines loaded from
 * localization at Start. Showing the window jumps straight to the first page. Each time the
 * dialogue animator finishes a line, ChangeStory moves to the next line, then to the next page
 * behind a black fade, and after the last page's last line fires the finished signal and loads the
 * environment scene. Skip jumps to that ending from anywhere.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
// using Fentaza.Dreamscapes.Effect;
using Fentaza.Dreamscapes.GlobalSignal;
using Fentaza.Dreamscapes.UI;
using AdvancedInspector;
using I2.Loc;

public class ViewIntroCutscene : PrefabBasedMono {

    [Inject] private ZenjectSceneLoader _sceneLoader;
    [Inject] private IntroCutsceneBeginSignal introCutsceneBeginSignal;
    [Inject] private IntroCutsceneFinishedSignal introCutsceneFinishedSignal;

    private UIWindowBehaviour uiWindowBehaviour;
    private Canvas _canvas;


    [Header("Cutscene")]
    public Image storyImage;
    public List<IntroCutsceneData> storyIntroCutsceneDatas;
    public Image darkFader;
    public Button buttonNext;
    public Button buttonSkip;
    public TextDialogueAnimatorIntro textDialogueAnimator;

    [Header("Black Fader")]
    public float fadeInDuration = 0.4f;
    public float fadeOutDuration = 0.2f;

    /// <summary>
    /// currPage is set to -1 on show so the first ChangeStorySprite lands on page 0; currTextPage
    /// indexes the current page's lines.
    /// </summary>
    private int currPage = 0;
    private int currTextPage = 0;

    /// <summary>
    /// isChangingStory blocks a second page change while a fade runs, and finished keeps the
    /// natural ending from firing twice.
    /// </summary>
    private bool isChangingStory = false;
    private bool finished = false;

    private const string LocKey = "IntroCutscene";

    void Awake() {
        _canvas = GetComponent<Canvas>();
        uiWindowBehaviour = GetComponent<UIWindowBehaviour>();
    }

    public override void Reset() {

    }

    private void OnEnable() {
        buttonSkip.onClick.AddListener(SkipIntro);
        textDialogueAnimator.eventOnFinishedDialogue.AddListener(ChangeStory);
        uiWindowBehaviour.OnWindowActive_Evt += Show;
        uiWindowBehaviour.OnWindowInactive_Evt += Hide;
    }

    private void OnDisable() {
        textDialogueAnimator.eventOnFinishedDialogue.RemoveListener(ChangeStory);
        buttonSkip.onClick.RemoveListener(SkipIntro);
        uiWindowBehaviour.OnWindowActive_Evt -= Show;
        uiWindowBehaviour.OnWindowInactive_Evt -= Hide;
    }

    void Start() {
        InitLocalization();                                                
    }

    private void InitLocalization() {
        // Each page's lines are rebuilt from scratch here, so any lines set in the inspector are
        // discarded.
        var loc_terms = LocalizationManager.GetTermsList(LocKey);
        for (int j = 0; j < storyIntroCutsceneDatas.Count; j++) {
            storyIntroCutsceneDatas[j].cutsceneDialogues.Clear();
        }

        for (int i = 0; i < loc_terms.Count; i++) {
            string currTerm = loc_terms[i];
            // The field after the first '-' in a term name is a 1-based page number, so a term
            // whose second field is 2 lands in storyIntroCutsceneDatas[1], in term-list order.
            // Terms without a '-' and pages beyond the list count are skipped, and a non-numeric
            // field makes int.Parse throw.
            string[] splitTerm = currTerm.Split('-');
            if (splitTerm.Length >= 2) {
                int termPage = int.Parse(splitTerm[1]);
                if (termPage > storyIntroCutsceneDatas.Count) {
                    continue;
                }
                string loc_string = LocalizationManager.GetTermTranslation(currTerm);
                storyIntroCutsceneDatas[termPage - 1].cutsceneDialogues.Add(loc_string);
            }
        }

    }

    public void InitShow() {
        introCutsceneBeginSignal.Fire();
        _canvas.enabled = true;
        currPage = -1;
    }

    public void Show() {
        InitShow();
        StartCoroutine(ChangeStorySprite(false));
    }

    public void Hide() {
        _canvas.enabled = false;
    }

    public void FinishCutscene(bool skip) {
        finished = true;
        introCutsceneFinishedSignal.Fire(skip);
    }

    private void GotoSceneEnvironment() {
        SceneLoaderWrapper.LoadLoadingScreenToScene("04-Environment", _sceneLoader);
    }

    public void ChangeStory() {
        // This is the listener for the animator's finished-dialogue event: remaining lines on this
        // page come first, then the next page, then the ending.
        if (currTextPage < storyIntroCutsceneDatas[currPage].cutsceneDialogues.Count - 1) {
            currTextPage++;
            ChangeText();
            return;
        } else if (currPage < storyIntroCutsceneDatas.Count - 1) {
            if (!isChangingStory) {
                StartCoroutine(ChangeStorySprite());
            }
        } else {
            if (!finished) {
                FinishIntro(false);
            }
        }
    }

    public void SkipIntro() {
        FinishIntro(true);
    }

    public void FinishIntro(bool skip) {
        FinishCutscene(skip);
        GotoSceneEnvironment();
    }

    private void ChangeText() {
        textDialogueAnimator.ChangeText(storyIntroCutsceneDatas[currPage].cutsceneDialogues[currTextPage]);
    }

    /// <summary>
    /// Each frame, timer grows by deltaTime divided by the duration. A 0.4 s fade at 60 fps gains
    /// about 0.042 per frame and reaches full alpha after roughly 24 frames; Lerp clamps, so the
    /// last step stops exactly at 1.
    /// </summary>
    private IEnumerator BlackFaderFadeIn() {
        float timer = 0;
        while (timer < 1) {
            timer += Time.deltaTime / fadeInDuration;
            Color tempColor = darkFader.color;
            tempColor.a = Mathf.Lerp(0, 1, timer);
            darkFader.color = tempColor;
            yield return null;
        }
    }

    private IEnumerator BlackFaderFadeOut() {
        float timer = 0;
        while (timer < 1) {
            timer += Time.deltaTime / fadeOutDuration;
            Color tempColor = darkFader.color;
            tempColor.a = Mathf.Lerp(1, 0, timer);
            darkFader.color = tempColor;
            yield return null;
        }
    }

    IEnumerator ChangeStorySprite(bool delay = true) {
        isChangingStory = true;
        buttonNext.interactable = false;
        // Only the opening page skips the fades, and Next stays disabled until the new page's
        // first line has been handed to the animator.
        if(delay) {
            yield return BlackFaderFadeIn();            
        }
        currPage++;
        currTextPage = 0;
        storyImage.sprite = storyIntroCutsceneDatas[currPage].cutsceneSprite;
        textDialogueAnimator.ClearText();
        if (delay) {
            yield return BlackFaderFadeOut();
        }
        ChangeText();
        buttonNext.interactable = true;
        isChangingStory = false;

    }
}

[Serializable]
public class IntroCutsceneData {
    public Sprite cutsceneSprite;

    /// <summary>
    /// Filled at Start from localization; the empty list from the constructor lets that code clear
    /// and add to it directly.
    /// </summary>
    [ReadOnly]
    public List<string> cutsceneDialogues;

    public IntroCutsceneData() {

        cutsceneDialogues = new List<string>();
    }
}
