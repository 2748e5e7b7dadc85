// Stand-in for ClockStone Audio Toolkit: [AudioCategoryItemList("Category")] marks a string field as an audio ID of that category (an inspector hint).
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class AudioCategoryItemListAttribute : PropertyAttribute
{
    public readonly string category;
    public AudioCategoryItemListAttribute(string category) { this.category = category; }
}
