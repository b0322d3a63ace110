/*
 * Finds project numbers in free text such as email subjects. These are either enquiry numbers (E
 * followed by digits) or job numbers (digits only). The text is upper-cased and every character
 * other than a letter, digit or space becomes a space. Words are then checked in order: a digit
 * word preceded by "E " in the remaining text becomes an enquiry number, and leading zeros are
 * dropped from each accepted number. Scanning stops at the first failing word after at least one
 * match, so only the first run of valid words is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace EmailArchive.Helpers
{
    public static class ProjectNumberHelper
    {
        #region Private Variables

        /// <summary>
        /// An E, optional whitespace, then one or more digits, covering the whole string.
        /// </summary>
        private static Regex enquiryNumberRegex = new Regex(@"^[e|E](\s+|)[\d]+$");
        /// <summary>
        /// An optional plus followed only by digits; it also matches an empty string, so IsJob adds
        /// its own check for a nonzero digit.
        /// </summary>
        private static Regex jobNumberRegex = new Regex(@"^\+?[0-9]*?$");

        private static Regex numberRegex = new Regex(@"\d+");
        /// <summary>
        /// Matches each character that is not a letter, digit or space; SplitWords turns each match
        /// into a space.
        /// </summary>
        private static Regex alphanumericRegex = new Regex(@"[^a-zA-Z0-9 ]");

        #endregion

        #region Public Functions

        /// <summary>
        /// True only if at least one number is found and every word passes on its own. A separated
        /// "E 123" therefore fails here, because the lone "E" is checked as its own word.
        /// </summary>
        public static bool HandleProjectNumberValidation(string input)
        {
            return input != null
                && GetValidProjectNumbers(input).Length > 0
                && GetInvalidProjectNumbers(input).Length == 0;
        }

        /// <summary>
        /// Extract and validate project numbers from subject lines.
        /// </summary>
        /// <param name="subjectLines"> Email subject lines.</param>
        /// <returns>Valid project numbers.</returns>
        public static string[] ExtractProjectNumbersFromSubjectLines(string[] subjectLines) 
        {
            var projectNumberList = new List<string>();

            foreach (string subject in subjectLines)
            {
                projectNumberList.AddRange(GetValidProjectNumbers(subject));
            }
            // Drops a number that appears in more than one subject. A null subject adds nothing,
            // but a null array throws.
            return projectNumberList.Distinct().ToArray();
        }

        /// <summary>
        /// Extract and validate project numbers from input.
        /// </summary>
        /// <param name="input">Email subject.</param>
        /// <returns>Valid project numbers.</returns>
        public static string[] GetValidProjectNumbers(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return Array.Empty<string>();

            // inputNoMatch keeps the original punctuation, so a "E-123" in the text does not
            // contain "E 123" and 123 is taken as a job number.
            string inputUpper = input?.ToUpper();
            string inputNoMatch = inputUpper;
            string inputRemovedMatch = inputNoMatch;
            List<string> projectNumberSplitWordsList = SplitWords(inputUpper)?.ToList();
            List<string> projectNumberList = new List<string>();
            if (projectNumberSplitWordsList != null)
            {
                foreach (string projectNumber in projectNumberSplitWordsList)
                {
                    string projectNumberFinal = projectNumber.Trim();

                    // Example: "RE: E 123" splits into RE, E and 123. RE and the lone E fail while
                    // the list is still empty, and 123 is found after " E ", giving E123.
                    if (inputNoMatch.Contains(" E " + projectNumber))
                    {
                        projectNumberFinal = "E" + projectNumber;
                        inputRemovedMatch = inputNoMatch.Replace(" E " + projectNumber, "");
                    }
                    else if (inputNoMatch.Contains("E " + projectNumber))
                    {
                        projectNumberFinal = "E" + projectNumber;
                        inputRemovedMatch = inputNoMatch.Replace("E " + projectNumber, "");
                    }
                    else if (projectNumber != "E") {
                        // Removes the consumed word from the remaining text so that later "E "
                        // lookups do not match it again; a lone E is left in place for the next
                        // word.
                        inputRemovedMatch = inputNoMatch.Replace(projectNumber, "");
                    }

                    if (EvaluateProjectNumberFormat(projectNumberFinal))
                    {
                        string numberWithLeadingZeros = numberRegex.Match(projectNumberFinal).Value;
                        string numberWithoutLeadingZeros = numberWithLeadingZeros.TrimStart('0');
                        // Example: E0042 matches digits 0042, which become 42, giving E42.
                        projectNumberList.Add(projectNumberFinal.Replace(numberWithLeadingZeros, numberWithoutLeadingZeros));
                    }
                    else if (projectNumberList.Count() > 0)
                    {
                        // A lone E after a match also fails here, so "123 E 456" returns only 123.
                        break;
                    }

                    // The text is advanced whether or not the word was accepted.
                    inputNoMatch = inputRemovedMatch;
                }
            }

            return projectNumberList.ToArray();
        }

        private static string[] GetInvalidProjectNumbers(string input)
        {
            var inputWords = SplitWords(input);
            return inputWords?.Where(e => !EvaluateProjectNumberRegex(e)).ToArray();
        }
        #endregion

        #region --- Private Functions ---

        private static bool EvaluateProjectNumberFormat(string input)
        {
            // The regex checks run before the emptiness checks, but both helpers reject empty
            // input anyway.
            return EvaluateProjectNumberRegex(input) && !string.IsNullOrEmpty(input) && !string.IsNullOrWhiteSpace(input);
        }

        private static bool EvaluateProjectNumberRegex(string input)
        {
            return IsEnquiry(input) || IsJob(input);
        }

        public static bool IsEnquiry(string input)
        {
            // Strips every E and then the zeros, so "E000" ends up empty and is rejected, like an
            // all-zero job number.
            string numberWithoutTrim = input.ToUpper().Replace("E", "").Trim();
            string numberTrimLeadingZeros = numberWithoutTrim.TrimStart('0');

            return enquiryNumberRegex.IsMatch(input) && numberTrimLeadingZeros.Length > 0
                ? numberRegex.IsMatch(numberTrimLeadingZeros) ? true : false
                : false;
        }

        public static bool IsJob(string input)
        {
            string numberWithoutTrim = input.Trim();
            string numberTrimLeadingZeros = numberWithoutTrim.TrimStart('0');

            if (jobNumberRegex.IsMatch(input) && numberTrimLeadingZeros.Length > 0)
            {
                if (numberRegex.IsMatch(numberTrimLeadingZeros))
                {
                    return true;
                }
            }

            return false;
        }

        private static string[] SplitWords(string input)
        {
            // Example: "Job #123, E 45" becomes "JOB  123  E 45" and splits into JOB, 123, E and
            // 45.
            return alphanumericRegex.Replace(input?.ToUpper(), " ")
                .Split(new char[] { ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        #endregion
    }
}
