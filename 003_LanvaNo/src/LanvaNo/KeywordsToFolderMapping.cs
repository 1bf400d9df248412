using System.Collections.Generic;

namespace LanvaNo
{
    /// <summary>
    /// Target folders with the keywords that lead to each, kept in the order added.
    /// </summary>
    public class KeywordsToFolderMapping
    {
        private List<string> folders = new List<string>();
        private List<string[]> keywords = new List<string[]>();

        public void AddTarget(string folder, string[] keywords)
        {
            folders.Add(folder);
            this.keywords.Add(keywords);
        }

        public int Length()
        {
            return folders.Count;
        }

        public string[] GetKeywords(int index)
        {
            return keywords[index];
        }

        public string GetTargetFolder(int index)
        {
            return folders[index];
        }
    }
}
