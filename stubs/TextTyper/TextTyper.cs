// Stand-in for TextTyper (RedBlueGames.Tools.TextTyper): types a text into the Text beside it, one character per delay.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RedBlueGames.Tools.TextTyper
{
    /// <summary>
    /// Every character waits the same delay; RedBlueGames' typer also pauses longer after
    /// punctuation.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class TextTyper : MonoBehaviour
    {
        [Serializable] public class CharacterPrintedEvent : UnityEvent<string> { }

        const float DefaultPrintDelay = 0.02f;
        [SerializeField] UnityEvent printCompleted = new UnityEvent();
        [SerializeField] CharacterPrintedEvent characterPrinted = new CharacterPrintedEvent();
        string fullText = string.Empty;
        int printedLength;
        float printDelay, timer;
        bool typing;

        Text TextComponent => GetComponent<Text>();

        public void TypeText(string text, float printDelay = -1f)
        {
            fullText = text ?? string.Empty;
            printedLength = 0;
            this.printDelay = printDelay > 0f ? printDelay : DefaultPrintDelay;
            timer = 0f;
            typing = true;
            TextComponent.text = string.Empty;
            if (fullText.Length == 0) Finish();
        }

        public void Skip()
        {
            if (typing) Finish();
        }

        void Update()
        {
            if (!typing) return;
            timer += Time.deltaTime;
            while (typing && timer >= printDelay)
            {
                timer -= printDelay;
                PrintNext();
            }
        }

        // A rich-text tag is printed whole, with the character after it.
        void PrintNext()
        {
            int start = printedLength;
            while (printedLength < fullText.Length && fullText[printedLength] == '<' && fullText.IndexOf('>', printedLength) is int close && close > 0)
                printedLength = close + 1;
            if (printedLength < fullText.Length) printedLength++;
            TextComponent.text = fullText.Substring(0, printedLength);
            characterPrinted.Invoke(fullText.Substring(start, printedLength - start));
            if (printedLength >= fullText.Length) Finish();
        }

        void Finish()
        {
            typing = false;
            printedLength = fullText.Length;
            TextComponent.text = fullText;
            printCompleted.Invoke();
        }
    }
}
