using UnityEngine;
using UnityEngine.Events;

namespace Fentaza.Dreamscapes
{
  /// <summary>
  /// Data structure class that will be passed from any source to Loadout Window or any other
  /// to display level info.
  /// </summary>
  public class LoadoutData
  {
    public const string NORMAL_LEVEL_KEY = "UI-new/loadout/window/title";
    public const string HARD_LEVEL_KEY = "UI-new/loadout/window/title_hard";

    /// <summary>Title string of window</summary>
    public string titleString;
    public LevelGoalModel levelGoalModel;
    /// <summary>A callback to be called when player clicks on "Play" button</summary>
    public UnityAction onPlayClicked;
    /// <summary>A callback to be called when player clicks on "Close" button</summary>
    public UnityAction onCloseClicked;
    /// <summary>A value to determine if Try Again option is available. This would let developer know if
    /// the call to launch Loadout Window is a retry.</summary>
    public bool retry;
    /// <summary>Name of the scene to load when the level starts.</summary>
    public string targetScene;
    /// <summary>If true use default title. Set to false to enable custom title</summary>
    public bool useDefaultTitle = true;

    /// <summary>
    /// Creates a new LoadoutData instance.
    /// Fills in the level title key, depending on whether the level is hard, and the default target scene.
    /// </summary>
    /// <param name="retry">Boolean value to determine if Try Again option is available. This would let developer know if
    /// the call to launch Loadout Window is a retry.</param>
    public LoadoutData(LevelGoalModel levelGoalModel, bool retry = false)
    {
      this.levelGoalModel = levelGoalModel;
      onPlayClicked = null;
      onCloseClicked = null;
      this.retry = retry;
      useDefaultTitle = true;
      if (levelGoalModel.isHardLevel)
      {
        titleString = HARD_LEVEL_KEY;
      }
      else
      {
        titleString = NORMAL_LEVEL_KEY;
      }
      targetScene = "05-Match-Three";
    }

    public LoadoutData WithCustomTitle(string title)
    {
      this.titleString = title;
      this.useDefaultTitle = false;
      return this;
    }

    public LoadoutData WithCustomTargetScene(string value)
    {
      this.targetScene = value;
      return this;
    }

    public LoadoutData WithAction(UnityAction onPlayClicked, UnityAction onCloseClicked)
    {
      this.onPlayClicked = onPlayClicked;
      this.onCloseClicked = onCloseClicked;
      return this;
    }
  }
}
