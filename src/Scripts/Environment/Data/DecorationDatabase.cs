/*
 * Asset holding the decoration models, the lists of valid category, subcategory and part names,
 * and source text and folder settings. The properties return the stored lists themselves, so
 * callers that modify them change the asset's data.
 */
using System;
using System.Collections.Generic;
using Fentaza.Dreamscapes.Environment;
using UnityEngine;

[CreateAssetMenu(fileName = "DecorationDatabase", menuName = "Dreamscapes/Environment/Data/Decoration Database")]
public class DecorationDatabase : ScriptableObject
{

    /// <summary>
    /// Sentinel name that SortList keeps first. It matches the "EMPTY" code on
    /// DecorationModel.Direction.Empty.
    /// </summary>
    [HideInInspector]
    public const string Empty = "EMPTY";

    [SerializeField] private List<DecorationModel> decorationModels;

    [SerializeField, AdvancedInspector.Group("Validation")] private List<string> validCategories;
    [SerializeField, AdvancedInspector.Group("Validation")] private List<string> validSubcategories;
    [SerializeField, AdvancedInspector.Group("Validation")] private List<string> validParts;

    [SerializeField] private TextAsset textAsset;
    [SerializeField] private string outputFolder;

    [SerializeField] public UnityEngine.Object[] tilesetFolders;
    [SerializeField, Tooltip("From EditorDefaultResources")] private string iconInputFolder;

    private string[] prefabInputFolders;

    #region Properties
    public List<string> ValidCategories => validCategories;
    public List<string> ValidSubCategories => validSubcategories;
    public List<string> ValidParts => validParts;
    public List<DecorationModel> DecorationModels => decorationModels;
    #endregion

    /// <summary>
    /// Removes the first Empty entry, sorts the rest in default string order, then inserts Empty at
    /// index 0. For example, ["b","EMPTY","a"] becomes ["EMPTY","a","b"]. A list with no Empty
    /// gains one at the front.
    /// </summary>
    private void SortList(List<string> list)
    {
        list.Remove(Empty);
        list.Sort();
        list.Insert(0, Empty);
    }
}
