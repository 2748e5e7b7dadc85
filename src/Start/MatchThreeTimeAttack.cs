// Part of the 05-Match-Three composition: the in-game window's rule, as the level's RuleType has it. The window's
// prefab (UI/MatchThree/Game) shows the moves' icon and caption; a TIME_ATTACK level (TimeAttackRule: the time runs
// from the first move, lost at 0) shows the time's instead. Called by the scene's composition before the window is made.
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public static class MatchThreeTimeAttack
{
    internal static void ShowRule()
    {
        var level = ProjectContext.Instance.Container.Resolve<BookKeepingMatchThreeLoadData>().levelContentData;
        var rule = LevelDataContainer.GetLevelData(level.levelContent).Rule == RuleType.TIME_ATTACK ? "Time" : "Moves";
        var top = Resources.Load<GameObject>("UI/MatchThree/Game").transform.Find("Top");
        top.Find("RuleType").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/MatchThree/" + rule);
        top.Find("MovesCaption").GetComponent<Text>().text = rule;
    }
}
