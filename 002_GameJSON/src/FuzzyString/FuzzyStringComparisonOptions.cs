namespace FuzzyString
{
    /// <summary>
    /// The percentage ranges do not overlap and become looser as the value increases. Manual means
    /// the caller supplies the threshold.
    /// </summary>
    public enum FuzzyStringComparisonTolerance
    {
        /// <summary>
        /// Accepts between 0 - 25% of the string to be not similar.
        /// </summary>
        Strong,

        /// <summary>
        /// Accepts between 25 - 60% of the string to be not similar.
        /// </summary>
        Normal,

        /// <summary>
        /// Accepts between 60 - 90% of the string to be not similar.
        /// </summary>
        Weak,

        /// <summary>
        /// Manual threshold value.
        /// </summary>
        Manual
    }

    /// <summary>
    /// Metrics to select, plus one flag that controls case. With Hamming distance, the strings must
    /// be the same length.
    /// </summary>
    public enum FuzzyStringComparisonOptions
    {
        /// <summary>
        /// Compares strings using hamming distance (strings must be of equal length).
        /// </summary>
        UseHammingDistance,

        /// <summary>
        /// Compares strings using jaccard distance.
        /// </summary>
        UseJaccardDistance,

        /// <summary>
        /// Compares strings using jaro distance.
        /// </summary>
        UseJaroDistance,

        /// <summary>
        /// Compares strings using jaro winkler distance.
        /// </summary>
        UseJaroWinklerDistance,

        /// <summary>
        /// Compares strings using levenshtein distance.
        /// </summary>
        UseLevenshteinDistance,

        /// <summary>
        /// Compares strings using longest common subsequence distance.
        /// </summary>
        UseLongestCommonSubsequence,

        /// <summary>
        /// Compares strings using longest common substring distance.
        /// </summary>
        UseLongestCommonSubstring,

        /// <summary>
        /// Compares strings using normalized levenshtein distance.
        /// </summary>
        UseNormalizedLevenshteinDistance,

        /// <summary>
        /// Compares strings using Overlap coefficient.
        /// </summary>
        UseOverlapCoefficient,

        /// <summary>
        /// Compares strings using ratcliff obershelp distance.
        /// </summary>
        UseRatcliffObershelpSimilarity,

        /// <summary>
        /// Compares strings using sorensen dice distance.
        /// </summary>
        UseSorensenDiceDistance,

        /// <summary>
        /// Compares strings using tanimoto coefficient.
        /// </summary>
        UseTanimotoCoefficient,

        /// <summary>
        /// Compares strings in a case sensitive manner.
        /// </summary>
        CaseSensitive
    }
}
