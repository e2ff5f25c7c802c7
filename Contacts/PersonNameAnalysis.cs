using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Pelridex.Properties;

namespace Pelridex.Contacts
{
    enum UnicodeCharLanguageType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown,

        /// <summary>
        /// Basic Latin
        /// </summary>
        BasicLatin,

        /// <summary>
        /// Latin-1 Supplement
        /// </summary>
        Latin1,

        /// <summary>
        /// Latin Extended-A
        /// </summary>
        LatinExtendedA,

        /// <summary>
        /// Latin Extended-B
        /// </summary>
        LatinExtendedB,

        /// <summary>
        /// Greek and Coptic
        /// </summary>
        Greek,

        /// <summary>
        /// Cyrillic
        /// </summary>
        Cyrillic,

        /// <summary>
        /// Cyrillic Supplement
        /// </summary>
        CyrillicSupplement,

        /// <summary>
        /// Armenian
        /// </summary>
        Armenian,

        /// <summary>
        /// Hebrew
        /// </summary>
        Hebrew,

        /// <summary>
        /// Arabic
        /// </summary>
        Arabic,

        /// <summary>
        /// Syriac
        /// </summary>
        Syriac,

        /// <summary>
        /// Arabic Supplement
        /// </summary>
        ArabicSupplement,

        /// <summary>
        /// Thaana
        /// </summary>
        Thaana,

        /// <summary>
        /// NKo
        /// </summary>
        Nko,

        /// <summary>
        /// Unified Canadian Aboriginal Syllabics
        /// </summary>
        UnifiedCanadianAboriginalSyllabics,

        /// <summary>
        /// Latin Extended-C
        /// </summary>
        LatinExtendedC,

        /// <summary>
        /// CJK: Chinese, Japanese, Korean. Unihan ideographs are here.
        /// </summary>
        CJK,

        /// <summary>
        /// Yi Syllables
        /// </summary>
        YiSyllables
    }

    class UnicodeLanguageBlock
    {
        public UnicodeLanguageBlock(UnicodeCharLanguageType languageType, UInt16 low, UInt16 high)
        {
            LanguageType = languageType;
            Low = low;
            High = high;
        }

        public UnicodeCharLanguageType LanguageType { get; private set; }
        public UInt16 Low { get; private set; }
        public UInt16 High { get; private set; }
    }

    /// <summary>
    /// Analyze person's name.
    /// </summary>
    /// <remarks>
    ///<para>Does Latin(Western), Chinese Japanese, and Russian languages only.</para>
    ///<para>The language block defined here follow part of Unicode 5.0 specification; http://unicode.org/charts/</para>
    ///<para>Representative chars are used to determine the language type of a name. Others in the Unicode block may be unigue as well.
    /// This is a hack to make the detection simpler. The Chinese censual data does not include the complete CJK courpus.
    /// As for Russian names, Russian names many not double up Cyrillic and CyrillicSupplement blocks, so CyrillicSupplement is used.
    /// Someone may write Russian in Basic Latin only, this is not supported.
    /// </para>
    /// </remarks>
    [Guid("070B84D6-5D8E-4958-87EE-7D0146DF8733")]
    public class PersonNameAnalysis : IPersonNameAnalysis
    {
        StringCollection chineseSurnamesCollection;
        StringCollection japaneseSurnamesCollection;
        StringCollection russianSurnameSuffixesCollection;

        /// <summary>
        /// Ranges are inclusive and compared as single UTF-16 units. BasicLatin spans 0x41 to 0x7A,
        /// so the six characters between 'Z' and 'a' also count as Latin.
        /// </summary>
        UnicodeLanguageBlock[] languageBlocks = new[] {new UnicodeLanguageBlock(UnicodeCharLanguageType.BasicLatin, 0x41, 0x7A),
                                                       new UnicodeLanguageBlock(UnicodeCharLanguageType.Latin1, 0xC0, 0xFF),
                                                       new UnicodeLanguageBlock(UnicodeCharLanguageType.LatinExtendedA, 0x100, 0x17F),
                                                       new UnicodeLanguageBlock(UnicodeCharLanguageType.LatinExtendedB, 0x180, 0x24F),
                                                       new UnicodeLanguageBlock(UnicodeCharLanguageType.Greek, 0x374, 0x3FF),
                                                       new UnicodeLanguageBlock(UnicodeCharLanguageType.Cyrillic, 0x400, 0x4FF),
                                                       new UnicodeLanguageBlock(UnicodeCharLanguageType.CyrillicSupplement, 0x500, 0x513),
                                                       new UnicodeLanguageBlock(UnicodeCharLanguageType.Armenian, 0x531, 0x589),
                                                       new UnicodeLanguageBlock(UnicodeCharLanguageType.Hebrew, 0x5BE,0x5F4),
                                                       new UnicodeLanguageBlock(UnicodeCharLanguageType.Arabic, 0x601, 0x6FF),
                                                       new UnicodeLanguageBlock(UnicodeCharLanguageType.Syriac, 0x700 ,0x74F),
                                                       new UnicodeLanguageBlock(UnicodeCharLanguageType.ArabicSupplement, 0x750, 0x76D),
                                                       new UnicodeLanguageBlock(UnicodeCharLanguageType.Thaana, 0x780, 0x7B1),
                                                       new UnicodeLanguageBlock(UnicodeCharLanguageType.Nko, 0x7C0, 0x7FA),
                                                       new UnicodeLanguageBlock(UnicodeCharLanguageType.UnifiedCanadianAboriginalSyllabics, 0x1401, 0x1676),
                                                       new UnicodeLanguageBlock(UnicodeCharLanguageType.LatinExtendedC, 0x2C60, 0x2C77),
                                                       new UnicodeLanguageBlock(UnicodeCharLanguageType.CJK, 0x4E00, 0x9FFF),
                                                       new UnicodeLanguageBlock(UnicodeCharLanguageType.YiSyllables, 0xA000,0xA48F)
         };

        /// <summary>
        /// IsRussianSurname compares the last two and the last three characters, so both the
        /// two-letter endings and the three-letter ones such as "ова" match.
        /// </summary>
        string[] russianSurnameSuffixes = new[] { "ов", "ев", "ова", "ева", "ин", "ын", "ина", "ына", "ий", "ый", "ая", "яя", "ко" };

        public PersonNameAnalysis()
        {
        }

        public string Surname { get; private set; }
        public string GivenName { get; private set; }
        public string AdditionalName { get; private set; }
        public string FullName { get; private set; }

        CultureInfo russianCulture = new CultureInfo("ru");

        /// <summary>
        /// True if the analysis result is valid.
        /// </summary>
        public bool AnalyzeName(string fullName)
        {
            // A name of only whitespace is treated like null or empty: all four properties are
            // cleared and the call reports failure.
            if (string.IsNullOrEmpty(fullName) || string.IsNullOrEmpty(fullName.Trim()))
            {
                FullName = string.Empty;
                Surname = string.Empty;
                GivenName = string.Empty;
                AdditionalName = string.Empty;
                return false;
            }

            // The parts are cleared first, so none of them keeps the previous call's value.
            FullName = fullName;
            Surname = string.Empty;
            GivenName = string.Empty;
            AdditionalName = string.Empty;
            char[] chars = fullName.ToCharArray();
            // Only the first UTF-16 unit is classified, so a leading space, digit or punctuation
            // mark falls outside every block and the call returns false with empty parts.
            UInt16 unicode = chars[0];

            UnicodeCharLanguageType charLanguageType = UnicodeCharLanguageType.Unknown;
            // The loop does not stop at the first hit, so if two ranges ever overlap, the later
            // entry in the array decides the type.
            foreach (var lb in languageBlocks)
            {
                if (unicode >= lb.Low && unicode <= lb.High)
                    charLanguageType = lb.LanguageType;
            }

            // Greek, Armenian, Hebrew and NKo reuse the Latin rules. Syriac and Thaana reuse the
            // Arabic rules.
            switch (charLanguageType)
            {
                case UnicodeCharLanguageType.Unknown:
                    return false;
                case UnicodeCharLanguageType.BasicLatin:
                    HandleBasicLatin();
                    break;
                case UnicodeCharLanguageType.Latin1:
                    HandleBasicLatin();
                    break;
                case UnicodeCharLanguageType.LatinExtendedA:
                    HandleBasicLatin();
                    break;
                case UnicodeCharLanguageType.LatinExtendedB:
                    HandleBasicLatin();
                    break;
                case UnicodeCharLanguageType.Greek:
                    HandleBasicLatin();
                    break;
                case UnicodeCharLanguageType.Cyrillic:
                    HandleRussian();
                    break;
                case UnicodeCharLanguageType.CyrillicSupplement:
                    HandleRussian();
                    break;
                case UnicodeCharLanguageType.Armenian:
                    HandleBasicLatin();
                    break;
                case UnicodeCharLanguageType.Hebrew:
                    HandleBasicLatin();
                    break;
                case UnicodeCharLanguageType.Arabic:
                    HandleArabic();
                    break;
                case UnicodeCharLanguageType.Syriac:
                    HandleArabic();
                    break;
                case UnicodeCharLanguageType.ArabicSupplement:
                    HandleArabic();
                    break;
                case UnicodeCharLanguageType.Thaana:
                    HandleArabic();
                    break;
                case UnicodeCharLanguageType.Nko:
                    HandleBasicLatin();
                    break;
                case UnicodeCharLanguageType.LatinExtendedC:
                    HandleBasicLatin();
                    break;
                case UnicodeCharLanguageType.CJK:
                    HandleCJK();
                    break;
                // Yi names set no properties, so the call returns true with empty parts.
                case UnicodeCharLanguageType.YiSyllables:
                    break;
                default:
                    break;
            }

            // True only means the first character fell in a known block. Some branches leave some
            // parts empty.
            return true;
        }

        private void HandleBasicLatin()
        {
            // Every group can match empty, so this pattern always succeeds, even with no letters.
            // With "Anna Smith", MiddleName takes "Smith" and LastName is empty, and the step
            // below moves it into Surname.
            Regex regexBasicLatin = new Regex(@"(?<FirstName>\w*\-?\w*)\s*(?<MiddleName>\w*\.?)\s*(?<LastName>\w*\-?\w*)", RegexOptions.IgnoreCase);
            Match m = regexBasicLatin.Match(FullName);
            if (m.Success)
            {
                GivenName = m.Groups["FirstName"].Value;
                Surname = m.Groups["LastName"].Value;
                AdditionalName = m.Groups["MiddleName"].Value;
                // With only two words, the second sits in the middle group, so it is promoted to
                // the surname.
                if (string.IsNullOrEmpty(Surname) && !string.IsNullOrEmpty(AdditionalName))
                {
                    Surname = AdditionalName;
                    AdditionalName = "";
                }

            }
            else
            {
                Surname = FullName;
                GivenName = FullName;
                AdditionalName = "";
            }
        }

        private void HandleArabic()
        {
            // The greedy MiddleNames group lets LastName take the text after the last run of
            // whitespace. With "A B C D", the middle part is "B C". Without at least one
            // whitespace the match fails and the else branch stores the whole name in both fields.
            Regex regexArabic = new Regex(@"(?<FirstName>\w*\-?\w*)\s*(?<MiddleNames>.*)\s+(?<LastName>\w*\-?\w*)", RegexOptions.IgnoreCase);
            Match m = regexArabic.Match(FullName);
            if (m.Success)
            {
                GivenName = m.Groups["FirstName"].Value;
                Surname = m.Groups["LastName"].Value;
                AdditionalName = m.Groups["MiddleNames"].Value;
                if (string.IsNullOrEmpty(Surname) && !string.IsNullOrEmpty(AdditionalName))
                {
                    Surname = AdditionalName;
                    AdditionalName = "";
                }

            }
            else
            {
                Surname = FullName;
                GivenName = FullName;
                AdditionalName = "";
            }
        }

        StringCollection ChineseSurnamesCollection
        {
            get
            {
                if (chineseSurnamesCollection == null)
                {
                    chineseSurnamesCollection = new StringCollection();
                    // Resources are split on Environment.NewLine, so entries are found only if the
                    // resource text uses the platform's line ending.
                    var surnameSimplifiedArray = Resources.surnamesSimplified.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                    var surnameTraditionalArray = Resources.surnamesTraditional.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                    chineseSurnamesCollection.AddRange(surnameSimplifiedArray);
                    chineseSurnamesCollection.AddRange(surnameTraditionalArray);
                }

                return chineseSurnamesCollection;
            }
        }

        StringCollection JapaneseSurnamesCollection
        {
            get
            {
                if (japaneseSurnamesCollection == null)
                {
                    japaneseSurnamesCollection = new StringCollection();
                    japaneseSurnamesCollection.AddRange(Resources.JapaneseSurnames.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
                }

                return japaneseSurnamesCollection;
            }
        }

        private void HandleCJK()
        {
            // A two-character Chinese surname is tried first. A one-character name cannot match
            // and falls through to the one-character split.
            string first2Chars = FullName.Length >= 2 ? FullName.Substring(0, 2) : null;
            int index = first2Chars == null ? -1 : ChineseSurnamesCollection.IndexOf(first2Chars);
            if (index >= 0)
            {
                Surname = FullName.Substring(0, 2);
                GivenName = FullName.Substring(2, FullName.Length - 2);
            }
            else //not found in Chinese surnames list. Is it Japanese?
            {
                // Japanese lookup needs at least four characters, so a three-character name is
                // never split as a three-character surname.
                if (FullName.Length >= 4)
                {
                    index = JapaneseSurnamesCollection.IndexOf(FullName.Substring(0, 2));
                    if (index >= 0) //Japanese surnames match 2 Chars
                    {
                        Surname = FullName.Substring(0, 2);
                        GivenName = FullName.Substring(2, FullName.Length - 2);
                    }
                    else
                    {
                        string first3Chars = FullName.Substring(0, 3);
                        index = JapaneseSurnamesCollection.IndexOf(first3Chars);
                        if (index >= 0) //Japanese surnames match 3 Chars
                        {
                            Surname = first3Chars;
                            GivenName = FullName.Substring(3, FullName.Length - 3);
                        }
                        else //Japanese surnames does not match either 2 or 3 Chars. Treat as 1 Char
                        {
                            // With no list match, the first character is taken as the surname. For
                            // a four-character name this leaves a three-character given name.
                            Surname = FullName.Substring(0, 1);
                            GivenName = FullName.Substring(1, FullName.Length - 1);
                        }
                    }
                }
                else
                {
                    Surname = FullName.Substring(0, 1);
                    GivenName = FullName.Substring(1, FullName.Length - 1);
                }
            }

            AdditionalName = string.Empty;
        }

        /// <summary>
        /// Are the last 2 or 3 chars in Russian surname suffixes list?
        /// </summary>
        private bool IsRussianSurname(string russianSurname)
        {
            // Names shorter than three characters are rejected, so a bare suffix such as "ов"
            // alone is not taken as a surname.
            if (russianSurname.Length < 3)
                return false;

            return (RussianSurnameSuffixesCollection.IndexOf(russianSurname.Substring(russianSurname.Length - 2, 2)) >= 0
                || RussianSurnameSuffixesCollection.IndexOf(russianSurname.Substring(russianSurname.Length - 3, 3)) >= 0);
        }

        private bool IsRussianAdditionalName(string additionalName)
        {
            if (additionalName.Length < 3)
                return false;

            // Case-insensitive comparison under Russian culture. "ич" and "вна" are patronymic
            // endings.
            if (additionalName.EndsWith("ич", true, russianCulture) || additionalName.EndsWith("вна", true, russianCulture))
                return true;

            return false;
        }

        StringCollection RussianSurnameSuffixesCollection
        {
            get
            {
                if (russianSurnameSuffixesCollection == null)
                {
                    russianSurnameSuffixesCollection = new StringCollection();
                    russianSurnameSuffixesCollection.AddRange(russianSurnameSuffixes);
                }

                return russianSurnameSuffixesCollection;
            }
        }

        private void HandleRussian()
        {
            // Same pattern as the Latin one, so for "Иван Петров" the surname lands in MiddleName
            // and is detected below by its suffix.
            Regex regexRussian = new Regex(@"(?<FirstName>\w*\-?\w*)\s*(?<MiddleName>\w*\.?)\s*(?<LastName>\w*\-?\w*)", RegexOptions.IgnoreCase);
            Match m = regexRussian.Match(FullName);
            if (m.Success)
            {
                var firstName = m.Groups["FirstName"].Value;
                var lastName = m.Groups["LastName"].Value;
                var middleName = m.Groups["MiddleName"].Value;
                // A single word is kept as the given name with an empty surname.
                if (string.IsNullOrEmpty(middleName) && string.IsNullOrEmpty(lastName))
                {
                    GivenName = firstName;
                    Surname = string.Empty;
                    AdditionalName = string.Empty;
                    return;
                }

                // Checked first so that "Given Patronymic Surname" order wins over suffix guesses.
                if (IsRussianAdditionalName(middleName))
                {
                    GivenName = firstName;
                    Surname = lastName;
                    AdditionalName = middleName;

                    return;
                }

                // Without a patronymic, a suffix match on the second word makes it the surname,
                // and AdditionalName stays empty.
                if (IsRussianSurname(middleName))
                {
                    GivenName = firstName;
                    Surname = middleName;

                    return;
                }

                // Surname-first order: "Петров Иван Иванович" becomes surname, given name and
                // additional name.
                if (IsRussianSurname(firstName))
                {
                    GivenName = middleName;
                    Surname = firstName;
                    AdditionalName = lastName;
                    return;
                }

                // With neither a patronymic nor a surname suffix, the words are split as in a
                // Latin name.
                HandleBasicLatin();
            }
            else
            {
                Surname = FullName;
                GivenName = FullName;
                AdditionalName = string.Empty;
            }

        }

    }
}
