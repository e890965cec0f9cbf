/*
 * Turns ten 13-bit characters into the bar letters of a four-state barcode. Mapping holds one
 * entry per bar, in output order. Each entry names a character (A to J, which index characters 0
 * to 9) and a bit for the bar's descender, and another character and bit for its ascender.
 * Generate reads both bits for each entry, packs them into a two-bit value and maps that value to
 * T, D, A or F, so the result has one letter per Mapping entry, 65 in all.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DYMO.LabelAPI.IMb
{
    internal static class BarcodeLettersGenerator
    {
        /// <summary>
        /// Constructor arguments are, in order, bar position, descender character and bit, then
        /// ascender character and bit. For example, the first entry takes its descender from bit 2
        /// of characters[7] ('H') and its ascender from bit 3 of characters[4] ('E'). Reordering
        /// entries reorders the bars, and the character letters must stay within A to J to index
        /// the array.
        /// </summary>
        private static readonly MapItem[] Mapping =
        {
            new MapItem(1, 'H', 2, 'E', 3), // 00
            new MapItem(2, 'B', 10, 'A', 0), // 01
            new MapItem(3, 'J', 12, 'C', 8), // 02
            new MapItem(4, 'F', 5, 'G', 11), // 03
            new MapItem(5, 'I', 9, 'D', 1), // 04
            new MapItem(6, 'A', 1, 'F', 12), // 05
            new MapItem(7, 'C', 5, 'B', 8), // 06
            new MapItem(8, 'E', 4, 'J', 11), // 07
            new MapItem(9, 'G', 3, 'I', 10), // 08
            new MapItem(10, 'D', 9, 'H', 6), // 09
            new MapItem(11, 'F', 11, 'B', 4), // 10
            new MapItem(12, 'I', 5, 'C', 12), // 11
            new MapItem(13, 'J', 10, 'A', 2), // 12
            new MapItem(14, 'H', 1, 'G', 7), // 13
            new MapItem(15, 'D', 6, 'E', 9), // 14
            new MapItem(16, 'A', 3, 'I', 6), // 15
            new MapItem(17, 'G', 4, 'C', 7), // 16
            new MapItem(18, 'B', 1, 'J', 9), // 17
            new MapItem(19, 'H', 10, 'F', 2), // 18
            new MapItem(20, 'E', 0, 'D', 8), // 19
            new MapItem(21, 'G', 2, 'A', 4), // 20
            new MapItem(22, 'I', 11, 'B', 0), // 21
            new MapItem(23, 'J', 8, 'D', 12), // 22
            new MapItem(24, 'C', 6, 'H', 7), // 23
            new MapItem(25, 'F', 1, 'E', 10), // 24
            new MapItem(26, 'B', 12, 'G', 9), // 25
            new MapItem(27, 'H', 3, 'I', 0), // 26
            new MapItem(28, 'F', 8, 'J', 7), // 27
            new MapItem(29, 'E', 6, 'C', 10), // 28
            new MapItem(30, 'D', 4, 'A', 5), // 29
            new MapItem(31, 'I', 4, 'F', 7), // 30
            new MapItem(32, 'H', 11, 'B', 9), // 31
            new MapItem(33, 'G', 0, 'J', 6), // 32
            new MapItem(34, 'A', 6, 'E', 8), // 33
            new MapItem(35, 'C', 1, 'D', 2), // 34
            new MapItem(36, 'F', 9, 'I', 12), // 35
            new MapItem(37, 'E', 11, 'G', 1), // 36
            new MapItem(38, 'J', 5, 'H', 4), // 37
            new MapItem(39, 'D', 3, 'B', 2), // 38
            new MapItem(40, 'A', 7, 'C', 0), // 39
            new MapItem(41, 'B', 3, 'E', 1), // 40
            new MapItem(42, 'G', 10, 'D', 5), // 41
            new MapItem(43, 'I', 7, 'J', 4), // 42
            new MapItem(44, 'C', 11, 'F', 6), // 43
            new MapItem(45, 'A', 8, 'H', 12), // 44
            new MapItem(46, 'E', 2, 'I', 1), // 45
            new MapItem(47, 'F', 10, 'D', 0), // 46
            new MapItem(48, 'J', 3, 'A', 9), // 47
            new MapItem(49, 'G', 5, 'C', 4), // 48
            new MapItem(50, 'H', 8, 'B', 7), // 49
            new MapItem(51, 'F', 0, 'E', 5), // 50
            new MapItem(52, 'C', 3, 'A', 10), // 51
            new MapItem(53, 'G', 12, 'J', 2), // 52
            new MapItem(54, 'D', 11, 'B', 6), // 53
            new MapItem(55, 'I', 8, 'H', 9), // 54
            new MapItem(56, 'F', 4, 'A', 11), // 55
            new MapItem(57, 'B', 5, 'C', 2), // 56
            new MapItem(58, 'J', 1, 'E', 12), // 57
            new MapItem(59, 'I', 3, 'G', 6), // 58
            new MapItem(60, 'H', 0, 'D', 7), // 59
            new MapItem(61, 'E', 7, 'H', 5), // 60
            new MapItem(62, 'A', 12, 'B', 11), // 61
            new MapItem(63, 'C', 9, 'J', 0), // 62
            new MapItem(64, 'G', 8, 'F', 3), // 63
            new MapItem(65, 'D', 10, 'I', 2)  // 64
        };

        public static string Generate(ushort[] characters)
        {
            return new string(EnumerateBarCodeLetters(characters).ToArray());
        }

        private static IEnumerable<char> EnumerateBarCodeLetters(ushort[] characters)
        {
            // The ascender bit is shifted into bit 1 and the descender bit into bit 0. When both
            // are set the value is 3, and ToChar returns F.
            return Mapping.Select(item => ToChar(
                (GetBit(characters, item.AscenderCharacter, item.AscenderBit) << 1) |
                GetBit(characters, item.DescenderCharacter, item.DescenderBit)));
        }

        private static int GetBit(ushort[] characters, char character, byte bit)
        {
            // Subtracting 'A' turns the letter into an index. The array must have an entry for
            // every letter used (indices 0 to 9 here); a shorter array throws
            // IndexOutOfRangeException.
            return (characters[character - 'A'] >> bit) & 1;
        }

        /// <summary>
        /// 0 means neither half is present (T), 1 descender only (D), 2 ascender only (A) and 3
        /// both (F). Two one-bit values can only give 0 to 3.
        /// </summary>
        private static char ToChar(int i) => i switch
        {
            0 => 'T',
            1 => 'D',
            2 => 'A',
            3 => 'F',
            _ => throw new ArgumentOutOfRangeException(nameof(i)),
        };

        private readonly struct MapItem
        {
            public MapItem(int barPosition, char descenderCharacter, byte descenderBit, char ascenderCharacter,
                byte ascenderBit)
            {
                BarPosition = barPosition;
                DescenderCharacter = descenderCharacter;
                DescenderBit = descenderBit;
                AscenderCharacter = ascenderCharacter;
                AscenderBit = ascenderBit;
            }

            private int BarPosition { get; }

            public char DescenderCharacter { get; }

            public byte DescenderBit { get; }

            public char AscenderCharacter { get; }

            public byte AscenderBit { get; }
        }
    }
}
