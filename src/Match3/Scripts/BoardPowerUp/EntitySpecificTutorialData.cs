// The how-to-play page of one board piece (under Resources "ScriptableObject/Tutorial Data/Entity Specific Tutorial"): the piece it explains and its pictures.
using UnityEngine;

[CreateAssetMenu(menuName = "Match 3/Tutorial Data/Entity Specific Tutorial Data", fileName = "Entity Specific Tutorial Data", order = 8)]
public class EntitySpecificTutorialData : ScriptableObject
{
    public AbstractAssetData expectedEntityData;
    public Sprite tutorialSprite;
    public Sprite tutorialIcon;
}
