/*
 * Formats digits into the pattern (ddd) ddd-dddd, adding the parenthesis, space and dash itself
 * and moving the caret past them. Non-digits are rejected by returning char 0. The incoming caret
 * position is ignored, and digits are always appended at the end. Only the case whose index equals
 * the current length appends; earlier cases just overwrite pos.
 */
using System;
using UnityEngine;

namespace TMPro
{
    [Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");
            if (ch < '0' || ch > '9') return (char)0;
            var length = text.Length;
            // Runs up to length inclusive so the matching case can append; for "(56" (length 3),
            // only case 3 appends, giving "(567) " with pos 6.
            for (var i = 0; i < length + 1; ++i)
            {
                switch (i)
                {
                    case 0:
                        // On empty text, the first digit opens the parenthesis.
                        if (i == length) text = "(" + ch.ToString();
                        pos = 2;
                        continue;
                    case 1:
                        if (i == length) text = text + ch.ToString();
                        pos = 2;
                        continue;
                    case 2:
                        if (i == length) text = text + ch.ToString();
                        pos = 3;
                        continue;
                    case 3:
                        // The third digit also adds ") " in the same step.
                        if (i == length) text = text + ch.ToString() + ") ";
                        pos = 6;
                        continue;
                    case 4:
                        // Cases 4, 5 and 9 add a missing separator when the text stops just before
                        // it.
                        if (i == length) text = text + ") " + ch.ToString();
                        pos = 7;
                        continue;
                    case 5:
                        if (i == length) text = text + " " + ch.ToString();
                        pos = 7;
                        continue;
                    case 6:
                        if (i == length) text = text + ch.ToString();
                        pos = 7;
                        continue;
                    case 7:
                        if (i == length) text = text + ch.ToString();
                        pos = 8;
                        continue;
                    case 8:
                        if (i == length) text = text + ch.ToString() + "-";
                        pos = 10;
                        continue;
                    case 9:
                        if (i == length) text = text + "-" + ch.ToString();
                        pos = 11;
                        continue;
                    case 10:
                        if (i == length) text = text + ch.ToString();
                        pos = 11;
                        continue;
                    case 11:
                        if (i == length) text = text + ch.ToString();
                        pos = 12;
                        continue;
                    case 12:
                        if (i == length) text = text + ch.ToString();
                        pos = 13;
                        continue;
                    case 13:
                        // The fourteenth character completes the pattern; at length 14 or more no
                        // case appends, yet ch is still returned and pos stays at 14.
                        if (i == length) text = text + ch.ToString();
                        pos = 14;
                        continue;
                }
            }
            return ch;
        }
    }
}
