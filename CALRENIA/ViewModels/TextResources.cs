using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Resources;

namespace CALRENIA.ViewModels
{
    // The texts of one page in the language of Settings.Language, read from the .resx files of Resources:
    // <Page>EN/<Page>TH (the page's own texts, as the designers there show) first, then CommonEN/CommonTH.
    // Keys ignore case ("OK" and "Ok" are one key, as .resx requires); a key without text gives "".
    public class TextResources : INotifyPropertyChanged
    {
        /// <summary>
        /// There is one shared instance per page name, so LanguageChanged reaches every page that
        /// has asked for its texts.
        /// </summary>
        static readonly Dictionary<string, TextResources> pages = new Dictionary<string, TextResources>();
        static readonly Dictionary<string, ResourceManager> managers = new Dictionary<string, ResourceManager>();
        /// <summary>
        /// Read once, and used to check whether a set has a .resx before any ResourceManager is
        /// made for it.
        /// </summary>
        static readonly string[] embedded = typeof(TextResources).Assembly.GetManifestResourceNames();

        readonly string page;

        public event PropertyChangedEventHandler PropertyChanged;

        TextResources(string page)
        {
            this.page = page;
        }

        public static TextResources For(string page)
        {
            // The lock ensures two callers asking for the same page still get the same instance.
            lock (pages)
            {
                if (!pages.TryGetValue(page, out var texts))
                    pages[page] = texts = new TextResources(page);
                return texts;
            }
        }

        public string this[string key]
        {
            get
            {
                if (string.IsNullOrEmpty(key))
                    return "";
                // Any value other than "EN", null included, gives the TH texts.
                var language = Settings.Language == "EN" ? "EN" : "TH";
                return Find(page + language, key) ?? Find("Common" + language, key) ?? "";
            }
        }

        // Settings.Language calls it: every bound text is read again in the new language.
        public static void LanguageChanged()
        {
            List<TextResources> all;
            lock (pages)
                all = pages.Values.ToList();
            foreach (var texts in all)
                texts.PropertyChanged?.Invoke(texts, new PropertyChangedEventArgs("Item"));
        }

        static string Find(string set, string key)
        {
            var name = "CALRENIA.Resources." + set;
            ResourceManager manager;
            lock (managers)
            {
                // A set without a .resx (most pages) is kept as null, so the resource names are searched once per set.
                if (!managers.TryGetValue(name, out manager))
                    managers[name] = manager = embedded.Contains(name + ".resources") ? new ResourceManager(name, typeof(TextResources).Assembly) { IgnoreCase = true } : null;
            }
            // The language comes from the set name, so the neutral culture is always read. A
            // missing key gives null, and the caller falls back to the next set.
            return manager?.GetString(key, CultureInfo.InvariantCulture);
        }
    }
}
