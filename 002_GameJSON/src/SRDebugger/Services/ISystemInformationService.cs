/*
 * Declares listing categories, getting the entries of one category, and adding an entry, which
 * goes to "Default" unless a category is given. It also declares building a nested
 * category-to-key-to-value report.
 */
namespace SRDebugger.Services
{
    using System.Collections.Generic;

    public interface ISystemInformationService
    {
        IEnumerable<string> GetCategories();
        IList<InfoEntry> GetInfo(string category);
        void Add(InfoEntry info, string category = "Default");
        Dictionary<string, Dictionary<string, object>> CreateReport(bool includePrivate = false);
    }
}
