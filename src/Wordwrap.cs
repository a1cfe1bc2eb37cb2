using UnityEngine;

public class Wordwrap
{
    /// <summary>
    /// Measures the growing text since the last line break. On overflow it breaks after the last
    /// space, or before the overflowing character. A null input returns an empty string.
    /// </summary>
    public static string Wrap(string inString, float maxSizeInWorldSpace)
    {
        string outString = (inString == null) ? string.Empty : inString;
        int lastDelim = 0;
        int lastDelimWidth = -1;
        float lineLength = 0;
        int i = 0;
        int lineBreakIndex = 0;
        for (int charCount = 0; charCount < outString.Length; charCount++)
        {
            // find delimiter
            if (outString[charCount] == ' ')
            {
                lastDelim = charCount;
            } else if (outString[charCount] == '\n')
            {
                lineLength = 0;
                lineBreakIndex = charCount;
                // A space before the line break can't take a break for this line.
                lastDelim = charCount;
                i = 0;
            }
            i = i + 1;
            // Each step re-measures the whole current line, so the cost grows with the square of
            // the line length.
            lineLength = TextHandler.TS.GetTextWidth(outString.Substring(lineBreakIndex, i));
            if (lineLength > maxSizeInWorldSpace)
            {
                // A single character wider than the limit can't be wrapped, so the text is
                // returned as built so far. The line break that starts a line isn't counted.
                if (outString.Substring(lineBreakIndex, i).TrimStart('\n').Length == 1)
                {
                    return outString;
                }
                //insert a newline character at the beginning of the line with the current character and word counter
                if (lastDelim != lastDelimWidth && outString[lastDelim] == ' ')
                {
                    if (lastDelim + 1 >= outString.Length || outString[lastDelim + 1] != '\n')
                    {
                        outString = outString.Insert(lastDelim + 1, "\n");
                    } else
                    {
                        if (charCount + 1 >= outString.Length || outString[charCount + 1] != '\n')
                        {
                            outString = outString.Insert(charCount, "\n");
                        }
                    }
                } else
                {
                    if (charCount + 1 >= outString.Length || outString[charCount + 1] != '\n')
                    {
                        outString = outString.Insert(charCount, "\n");
                    }
                }

                lastDelimWidth = lastDelim;
                // Rescans from the break point, so the inserted newline resets the line.
                charCount = lastDelim;

                // reset values
                lineLength = 0;
                lineBreakIndex = charCount;
                i = 0;

            }
        }

        return outString;
    }

    public static string WrapDynamicSize(string inString, float maxScreenPercentageSize)
    {
        // For example, 0.8 of a screen width of 12 world units gives 9.6.
        float maxSizeInWorldSpace = maxScreenPercentageSize * TextHandler.ScreenWidthWorld;
        return Wrap(inString, maxSizeInWorldSpace);
    }

    public static float GetStringWidth(string inString)
    {
        return TextHandler.TS.GetTextWidth(inString);
    }

}
