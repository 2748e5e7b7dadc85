/*
 * Win-streak widget layout element whose Reset override has an empty body.
 */
using UnityEngine;
using UnityEngine.UI;
using BonusEventData = Fentaza.Dreamscapes.MatchThreeBonusEventData;

public class WidgetWinStreakLayoutElementView : WidgetEventLayoutElementView
{
  public override void Reset()
  {
  }
}
