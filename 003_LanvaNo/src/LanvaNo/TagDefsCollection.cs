/*
 * Keeps an ordered list of tag definitions, each tying a tag name to a property name, and finds
 * tags of the form %Name=Value% in text using fixed "%", "=" and "%" delimiters. CheckText parses
 * with each definition's own UsedIn logic. ProcessText and RemoveTags both go through one regex
 * helper built with case-insensitive options. Both lookups return a map from property name to
 * value.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace LanvaNo
{
    class TagDefsCollection
    {
        private TagHelper _tagHelper;
        // starting delimiter
        private string TAG_DELIMITER_START_STRING = "%";
        // separator
        private string TAG_DELIMITER_EQUALS_STRING = "=";
        // ending delimiter
        private string TAG_DELIMITER_END_STRING = "%";
        private List<TagDefinition> tagDefs = new List<TagDefinition>();

        public TagDefsCollection()
        {
            // TagHelper expects start, end and then equals, which is why the arguments come in
            // this order.
            _tagHelper = new TagHelper(TAG_DELIMITER_START_STRING,
                               TAG_DELIMITER_END_STRING,
                               TAG_DELIMITER_EQUALS_STRING,
                               RegexOptions.IgnoreCase);
        }
        public void AddTagDef(string tagName, string propertyName)
        {
            if (tagName == null)
                throw new System.ArgumentNullException("tagName");
            if (propertyName == null)
                throw new System.ArgumentNullException("propertyName");
            var tagDef = new TagDefinition(tagName, propertyName);
            tagDefs.Add(tagDef);
        }

        public Dictionary<string, string> CheckText(string text)
        {
            if (text == null)
                throw new System.ArgumentNullException("text");
            Dictionary<string, string> foundTags = new Dictionary<string, string>();
            // A tag written without a value, such as "%Client%", is kept as an empty string,
            // whereas ProcessText leaves such tags out. Later definitions for the same property
            // overwrite earlier ones.
            foreach (TagDefinition tagdef in tagDefs)
                if (tagdef.UsedIn(text, TAG_DELIMITER_START_STRING, TAG_DELIMITER_EQUALS_STRING, TAG_DELIMITER_END_STRING))
                    foundTags[tagdef.AssociatedProperty] = tagdef.Value;
            return foundTags;
        }
        public Dictionary<string, string> ProcessText(string text)
        {
            string tagValue;
            Dictionary<string, string> foundTags = new Dictionary<string, string>();
            foreach (TagDefinition tagdef in tagDefs)
            {
                tagValue = _tagHelper.GetFirstValue(tagdef.TagName, text);
                if (!string.IsNullOrEmpty(tagValue))
                    foundTags[tagdef.AssociatedProperty] = tagValue;
            }
            return foundTags;
        }

        /// <summary>
        /// Applies each definition's removal pattern in turn, so every occurrence of every defined
        /// tag is cut out, with or without a value.
        /// </summary>
        public string RemoveTags(string text)
        {
            foreach (TagDefinition tagDef in tagDefs)
                text = _tagHelper.RemoveAllTags(tagDef.TagName, text);
            return text;
        }

    }
}
