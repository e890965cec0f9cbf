/*
 * Normalizes formatted text into the pre/object/post shape: a single line of three spans whose
 * middle span is a FixedTextSpan. Text already in that shape is returned as the same instance.
 * Otherwise every span is flattened into three strings, with the object part chosen by where
 * FixedTextSpan instances occur. The three strings are then rebuilt as new spans using the first
 * span's font and the original fit mode.
 */
using System;
using System.Text;
using System.Linq;
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI;

namespace DYMO.LabelAPI.Helpers {
    public static class PrePostObjectFormattedTextHelper {
        /// <summary>
        /// Get the copy of current <see cref="DYMOFormattedText" /> object with updated structure.
        /// Structure is only updated when current structure is not valid for pre|post objects. Else original instance will be returned.
        /// </summary>
        /// <param name="formattedText">Original <see cref="DYMOFormattedText" /> to get the copy with updated structure.</param>
        /// <returns>Current <see cref="DYMOFormattedText" /> if current structure is valid or updated copy with valid structure.</returns>
        /// <exception cref="System.ArgumentException">Thrown in case of <paramref name="formattedText" /> is empty string without <see cref="FontInfo" />.</exception>
        public static DYMOFormattedText NormalizePrePostFormattedText(this DYMOFormattedText formattedText) {
            var allTextSpans = formattedText.AllTextSpans;

            // Empty text has no span to take a font from, so it is rejected.
            if (allTextSpans.Count == 0) {
                throw new ArgumentException("Empty value is not supported. This method require font information for generate correct structure.", nameof(formattedText));
            }

            if (IsValidForPrePostObject(formattedText)) {
                return formattedText;
            }

            // The copy keeps the fit mode, brush, alignments and orientation. Every rebuilt span
            // uses the first span's font, so mixed fonts collapse to one.
            var ret = new DYMOFormattedText {
                    FitMode = formattedText.FitMode,
                    FillBrush = formattedText.FillBrush,
                    HorizontalAlignment = formattedText.HorizontalAlignment,
                    VerticalAlignment = formattedText.VerticalAlignment,
                    IsVertical = formattedText.IsVertical
            };
            var fitMode = formattedText.FitMode;
            var lineTextSpan = new LineTextSpan(fitMode);
            var (preText, objectText, postText) = ExtractParts(allTextSpans);
            var fontInfo = allTextSpans[0].FontInformation;

            lineTextSpan.TextSpans.Add(new TextSpan(preText, fontInfo, fitMode));
            lineTextSpan.TextSpans.Add(new FixedTextSpan(objectText, fontInfo, fitMode));
            lineTextSpan.TextSpans.Add(new TextSpan(postText, fontInfo, fitMode));

            ret.LineTextSpans.Add(lineTextSpan);
            return ret;
        }

        private static bool IsValidForPrePostObject(this DYMOFormattedText formattedText) {
            return formattedText.LineTextSpans.Count == 1
                    && formattedText.LineTextSpans[0].TextSpans.Count == 3
                    && formattedText.LineTextSpans[0].TextSpans[1] is FixedTextSpan;
        }

        private static (string preText, string objectText, string postText) ExtractParts(this EnumerableCollection<TextSpan> allTextSpans) {
            // The number of FixedTextSpan instances selects the splitting strategy.
            var exsistingExpectedCount = allTextSpans.OfType<FixedTextSpan>().Count();

            if (exsistingExpectedCount == 0) {
                return ExtractPartsWithoutCandidates(allTextSpans);
            } else if (exsistingExpectedCount == 1) {
                return ExtractPartsWithOneCandidate(allTextSpans);
            } else {
                return ExtractPartsUsingFirstCandidate(allTextSpans);
            }
        }

        private static (string preText, string objectText, string postText) ExtractPartsWithOneCandidate(this EnumerableCollection<TextSpan> allTextSpans) {
            string preText = null;
            string objectText = null;
            var sbPostText = new StringBuilder();

            foreach (var textSpan in allTextSpans) {
                if (textSpan is FixedTextSpan) {
                    // Everything before the fixed span becomes the pre text and everything after
                    // it the post text: "A", fixed "B", "C", "D" give ("A", "B", "CD").
                    preText = sbPostText.ToString();
                    sbPostText.Clear();
                    objectText = textSpan.Text;
                } else {
                    sbPostText.Append(textSpan.Text);
                }
            }

            var postText = sbPostText.ToString();

            return (preText, objectText, postText);
        }

        private static (string preText, string objectText, string postText) ExtractPartsUsingFirstCandidate(this EnumerableCollection<TextSpan> allTextSpans) {
            string preText = null;
            string objectText = null;
            var sbPostText = new StringBuilder();
            var isHandled = false;

            foreach (var textSpan in allTextSpans) {
                // Only the first fixed span becomes the object. Later fixed spans are appended to
                // the post text: "A", fixed "B", "C", fixed "D" give ("A", "B", "CD").
                if (textSpan is FixedTextSpan && !isHandled) {
                    preText = sbPostText.ToString();
                    sbPostText.Clear();
                    objectText = textSpan.Text;
                    isHandled = true;
                } else {
                    sbPostText.Append(textSpan.Text);
                }
            }

            var postText = sbPostText.ToString();

            return (preText, objectText, postText);
        }

        private static (string preText, string objectText, string postText) ExtractPartsWithoutCandidates(this EnumerableCollection<TextSpan> allTextSpans) {
            // With no fixed span, position decides: a single span is the object, two give pre and
            // object, and spans past the third are joined into the post text, so "A", "B", "C",
            // "D" give ("A", "B", "CD").
            switch (allTextSpans.Count) {
                case 0:
                    return (string.Empty, string.Empty, string.Empty);
                case 1:
                    return (string.Empty, allTextSpans[0].Text, string.Empty);
                case 2:
                    return (allTextSpans[0].Text, allTextSpans[1].Text, string.Empty);
                case 3:
                    return (allTextSpans[0].Text, allTextSpans[1].Text, allTextSpans[2].Text);
                default:
                    return (allTextSpans[0].Text, allTextSpans[1].Text, string.Join(string.Empty, allTextSpans.Skip(2).Select(x => x.Text)));
            }
        }
    }
}
