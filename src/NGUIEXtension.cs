/*
 * Breaks text into lines that fit NGUI's print region and reports whether all of it fit. Wrap
 * loads a label's font settings into NGUIText's shared static state, runs WrapText, then clears
 * the font fields. WrapText reads the region size, line height, maxLines and font from that state,
 * so it must run after such a setup. Lines break after spaces. A word too long for its line, or
 * any text after a character above 12287, is broken at any character. With keepCharCount, a break
 * turns a trailing space into a newline, so the character count stays the same.
 */
using System.Text;
using UnityEngine;

public static class NGUIExtension
{
    public static bool Wrap(this UILabel label, string text, out string final, bool keepCharCount, out int offset) {
        label.UpdateNGUIText();

        var success = WrapText(text, out final, keepCharCount, out offset);

        NGUIText.bitmapFont = null;
        NGUIText.dynamicFont = null;
        return success;
    }
    public static bool WrapText(string text, out string finalText, bool keepCharCount, out int offset) {
        offset = 0;
        // Without a usable region or line height nothing can be laid out, so the result is empty
        // text, offset 0 and false.
        if (NGUIText.regionWidth < 1 || NGUIText.regionHeight < 1 || NGUIText.finalLineHeight < 1f) {
            finalText = string.Empty;
            return false;
        }
        float height = (NGUIText.maxLines > 0) ? Mathf.Min((float) NGUIText.regionHeight, NGUIText.finalLineHeight * (float) NGUIText.maxLines) : (float) NGUIText.regionHeight;
        int maxLineCount = (NGUIText.maxLines > 0) ? NGUIText.maxLines : 1000000;
        // Counts the lines that fit. With regionHeight 100, finalLineHeight 30 and maxLines 0,
        // height is 100 and floor(100/30 + 0.01) = 3; the 0.01 keeps an exact quotient such as
        // 90/30 from flooring to 2 through float error.
        maxLineCount = Mathf.FloorToInt(Mathf.Min((float) maxLineCount, (float) (height / NGUIText.finalLineHeight)) + 0.01f);
        if (maxLineCount == 0) {
            finalText = string.Empty;
            return false;
        }
        if (string.IsNullOrEmpty(text)) {
            // An empty input is measured as a single space.
            text = " ";
        }
        NGUIText.Prepare(text);
        StringBuilder stringBuilder = new StringBuilder();
        int length = text.Length;
        float remainingWidth = (float) NGUIText.regionWidth;
        // from marks the start of the text not yet copied to the builder, and prev is the previous
        // character passed to GetGlyphWidth, reset to 0 at each line start.
        int from = 0;
        int lineCount = 1;
        int prev = 0;
        bool lineIsEmpty = true;
        bool fits = true;
        bool hasNonSpace = false;
        int frameIndex = 0;
        for (; offset < length; offset++) {
            char c = text[offset];
            if (c > 12287) {
                hasNonSpace = true;
            }
            // An explicit newline copies the pending text up to and including itself and starts a
            // fresh line; on the last allowed line it stops there instead, leaving the rest
            // unconsumed.
            if (c == '\n') {
                if (lineCount == maxLineCount) {
                    break;
                }
                remainingWidth = (float) NGUIText.regionWidth;
                if (from < offset) {
                    stringBuilder.Append(text.Substring(from, offset - from + 1));
                } else {
                    stringBuilder.Append(c);
                }
                lineIsEmpty = true;
                lineCount++;
                from = offset + 1;
                prev = 0;
                continue;
            }
            // ParseSymbol moves offset past encoded markup, which takes no width; the decrement
            // cancels the loop's own increment.
            if (NGUIText.encoding && NGUIText.ParseSymbol(text, ref offset)) {
                offset--;
                continue;
            }
            BMSymbol bmsymbol = NGUIText.useSymbols ? NGUIText.GetSymbol(text, offset, length) : null;
            float glyphAdvance;
            float fScale = ((frameIndex == 0) ? NGUIText.fontScale : (NGUIText.fontScale * 0.75f));
            if (bmsymbol == null) {
                float glyphWidth = NGUIText.GetGlyphWidth(c, prev, fScale);
                // A character with no glyph width is not measured; it stays in the pending span
                // that starts at from and is copied with it later.
                if (glyphWidth == 0f) {
                    continue;
                }
                glyphAdvance = NGUIText.finalSpacingX + glyphWidth;
            } else {
                glyphAdvance = NGUIText.finalSpacingX + (float) bmsymbol.advance * NGUIText.fontScale;
            }
            remainingWidth -= glyphAdvance;
            // A space ends a word: the word and its space are copied and from moves past them, so
            // a later overflow only carries the current word down. On the last line, when this
            // space overflows, text[offset] is that same space, so count drops by one and the
            // space is left out.
            if (IsSpace(c) && !hasNonSpace && from < offset) {
                int count = offset - from + 1;
                if (lineCount == maxLineCount && remainingWidth <= 0f && offset < length) {
                    char nextChar = text[offset];
                    if (nextChar < ' ' || IsSpace(nextChar)) {
                        count--;
                    }
                }
                stringBuilder.Append(text.Substring(from, count));
                lineIsEmpty = false;
                from = offset + 1;
                prev = (int) c;
            }
            if (Mathf.RoundToInt(remainingWidth) < 0) {
                // Overflow with nothing yet flushed on this line, or on the last line: the word
                // cannot move down, so the text before this character is copied and the break
                // falls mid-word.
                if (lineIsEmpty || lineCount == maxLineCount) {
                    // With only space-separated text on the last line it stops instead: fits
                    // becomes false and offset goes back to from, so the pending word is neither
                    // copied nor counted as consumed.
                    if (!hasNonSpace && lineCount == maxLineCount) {
                        fits = false;
                        offset = from;
                        break;
                    }
                    stringBuilder.Append(text.Substring(from, Mathf.Max(0, offset - from)));
                    bool isSpace = IsSpace(c);
                    if (!isSpace && !hasNonSpace) {
                        fits = false;
                    }
                    // The post-increment compares before counting the new line. Going past the
                    // last line stops with from equal to offset, so the copy after the loop adds
                    // nothing more.
                    if (lineCount++ == maxLineCount) {
                        from = offset;
                        break;
                    }
                    if (keepCharCount) {
                        ReplaceSpaceWithNewline(ref stringBuilder);
                    } else {
                        NGUIText.EndLine(ref stringBuilder);
                    }
                    lineIsEmpty = true;
                    // A space that caused the break is dropped; any other character begins the new
                    // line, with its advance already charged against that line.
                    if (isSpace) {
                        from = offset + 1;
                        remainingWidth = NGUIText.regionWidth;
                    } else {
                        from = offset;
                        remainingWidth = NGUIText.regionWidth - glyphAdvance;
                    }
                    prev = 0;
                } else {
                    // The pending word moves down: offset goes back to from - 1 so that the loop's
                    // increment rescans the word from its first character on a fresh line.
                    lineIsEmpty = true;
                    remainingWidth = NGUIText.regionWidth;
                    offset = from - 1;
                    prev = 0;
                    if (lineCount++ == maxLineCount) {
                        break;
                    }
                    if (keepCharCount) {
                        ReplaceSpaceWithNewline(ref stringBuilder);
                    } else {
                        NGUIText.EndLine(ref stringBuilder);
                    }
                    continue;
                }
            } else {
                prev = (int) c;
            }
            if (bmsymbol != null) {
                // A multi-character symbol is consumed whole; the loop's increment supplies the
                // final step.
                offset += bmsymbol.length - 1;
                prev = 0;
            }
        }
        // Copies whatever is still pending up to where scanning stopped; characters after a
        // stopping break are left out.
        if (from < offset) {
            stringBuilder.Append(text.Substring(from, offset - from));
        }
        finalText = stringBuilder.ToString();
        // True when no forced failure occurred and either every character was scanned or the line
        // count stays within both limits; with maxLines 0 the Min is 0, so success then requires
        // offset == length.
        return fits && (offset == length || lineCount <= Mathf.Min(NGUIText.maxLines, maxLineCount));
    }
    private static bool IsSpace(int ch) {
        // The four code points treated as breakable spaces; a word may end after any of them.
        return ch == 32 || ch == 8202 || ch == 8203 || ch == 8201;
    }

    private static void ReplaceSpaceWithNewline(ref StringBuilder s) {
        // Only the builder's final character is checked, and the builder needs at least two
        // characters; replacing instead of appending keeps the length unchanged.
        var length = s.Length - 1;
        if (length > 0 && IsSpace(s[length])) {
            s[length] = '\n';
        }
    }
}
