using System;

namespace Fentaza.Dreamscapes.Audio
{
    /// <summary>Which audio item (of the "UI" category) a kind of button plays.</summary>
    [Serializable]
    public class UIAudioItemData
    {
        public ButtonSoundType buttonSoundType;
        public string audioItemUIName;
    }
}
