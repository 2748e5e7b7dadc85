/*
 * Text helpers for display: spacing out camel-case names, wrapping text in colour markup, and
 * formatting times as zero-padded clock strings.
 */
using System; 
using System.Collections.Generic; 
using System.Linq; 
using UnityEngine; 

namespace Vellaro.Utilities
{
    public static class StringUtils
    {
        /// <summary>
        /// source from http://stackoverflow.com/questions/272633/add-spaces-before-capital-letters
        /// </summary>
        public static string DisplayCamelCaseString(string camelCase)
        {
            var res = new List<char>();
            // Indexing the first character means an empty or null input throws; that character is
            // kept unchanged.
            res.Add(camelCase[0]);
            foreach (var c in camelCase.Skip(1))
            {
                // Each capital after the first becomes a space plus its lowercase form, so
                // MaxHealthValue becomes Max health value.
                if (char.IsUpper(c))
                {
                    res.Add(' ');
                    res.Add(char.ToLower(c));
                }
                else
                {
                    res.Add(c);
                }
            }
            return new string(res.ToArray());
        }
        
        public static string GetColorizedString(string str, Color color)
        {
            // ToHtmlStringRGB yields six hex digits without alpha, which are placed in a rich-text
            // color tag around the text.
            string htmlColor = ColorUtility.ToHtmlStringRGB(color);
            return "<color=#" + htmlColor + ">" + str + "</color>";
        }
        
        public static string GetNguiColoriedString(string str, Color color)
        {
            string htmlColor = ColorUtility.ToHtmlStringRGB(color);
            // The same colour in a square-bracket form, ending with the dash tag that closes it.
            return "[" + htmlColor + "]" + str + "[-]";
        }


                public static string GetTimeFormattedString(int hours, int minutes, int seconds)
        {
            // The 00 format pads each part to at least two digits without truncating, so 5, 3, 9
            // gives 05:03:09 and 125 hours gives 125:03:09.
            return string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
        }

        public static string GetTimeFormattedString(int minutes, int seconds)
        {
            return string.Format("{0:00}:{1:00}", minutes, seconds);
        }

        public static string GetMinutesConversion(float time)
        {
            string formatedTime = string.Empty;
            // Rounds up first so any fraction counts as a full second: 125.2 becomes 126, giving 2
            // minutes and 6 seconds, formatted as 02:06.
            float timeToCompleteQuest = Mathf.Ceil(time);

            float minutes = Mathf.FloorToInt(timeToCompleteQuest / 60F);
            float seconds = Mathf.FloorToInt(timeToCompleteQuest - minutes * 60);

            formatedTime += minutes.ToString();
            //Add a zero if there's only one character
            if (formatedTime.Length < 2)
            {
                formatedTime =  "0" + formatedTime;
            }
            formatedTime += ":";
            //Add a zero if there's only one character
            if (seconds.ToString().Length < 2)
            {
                formatedTime +=  "0";
            }
            formatedTime +=  seconds.ToString();
            return formatedTime;
        }
    }
}
