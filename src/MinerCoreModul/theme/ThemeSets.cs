/*
 * Keeps every loaded Theme by id and tracks the current one. Theme XML is read from the app
 * package, deserialized by ThemesUtils, stored and then reported through OnThemeLoaded.
 * SetActiveTheme or the CurrentTheme setter switches the active theme and raises OnThemeChanged.
 * Both events ignore a handler that is already subscribed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Arkadium.Core;
using Common;

namespace MinerCoreModul.theme
{
    public class ThemeSets
    {
        private Theme _currentTheme;
        private event OnThemeChanged onThemeChanged;

        public event OnThemeChanged OnThemeChanged
        {
            add
            {
                // A handler already in the invocation list is not added again, so a repeated +=
                // does not cause duplicate calls.
                if (onThemeChanged == null || !onThemeChanged.GetInvocationList().Contains(value)) 
                    onThemeChanged += value; 
            }
            remove { onThemeChanged -= value; }            
        }

        private event OnThemeLoaded onThemeLoaded;

        public event OnThemeLoaded OnThemeLoaded
        {
            add
            {
                if (onThemeLoaded == null || !onThemeLoaded.GetInvocationList().Contains(value))
                    onThemeLoaded += value;
                   
            }
            remove { onThemeLoaded -= value; }            
        }        
        private Dictionary<MinesweeperThemeIds, Theme> themesSets;
        public bool UseFlowerThemeOnly { get; private set; }

        public ThemeSets()
        {
            themesSets = new Dictionary<MinesweeperThemeIds, Theme>();
            
        }

        public void Initialize(List<string> languages)
        {
            // The current language is upper-cased and searched for each entry as a substring, so
            // entry "DE" matches "de-DE", while a lowercase entry never matches. The flag is never
            // reset to false.
            if(languages.Any(item=> LocalizationManager.CurrentLanguage.ToUpper().IndexOf(item) != -1))
            {
                UseFlowerThemeOnly = true;
            }
        }

        public MinesweeperThemeIds GetDefaultTheme()
        {
            return !UseFlowerThemeOnly ?MinesweeperThemeIds.classicTheme: MinesweeperThemeIds.gardenTheme;
        }

        public void LoadThemeXml(string path)
        {
            // The stream is handed to OnThemeDataLoaded as a callback. LoadThemeXmlAsync does the
            // same inline after awaiting.
            FileManager.Current.OpenStream(path, FileSource.AppPackage, OpenMode.Sequential, OnThemeDataLoaded);
        }

        public async Task LoadThemeXmlAsync(string path)
        {
            var stream = await FileManager.Current.OpenStreamAsync(path, FileSource.AppPackage, OpenMode.Sequential);
            OnThemeDataLoaded(path, stream);
        }

        private void OnThemeDataLoaded(string filename, Stream stream)
        {
            XDocument xmlDoc;
            // Both the reader and the stream are disposed once parsing ends.
            using (stream)
            using (var reader = System.Xml.XmlReader.Create(stream))
            {
                xmlDoc = XDocument.Load(reader);
            }
            var theme = ThemesUtils.DeserializeXml(xmlDoc);

            // Only the first theme for an id is stored. A later load of the same id is not stored,
            // yet it is still passed to OnThemeLoaded.
            if (!themesSets.ContainsKey(theme.Id))
            {
                themesSets.Add(theme.Id, theme);
            }
            if (onThemeLoaded != null)
            {
                onThemeLoaded(theme);
            }
        }

        public bool IsThemeInfoLoaded(MinesweeperThemeIds theme)
        {
            return themesSets.ContainsKey(theme);
        }

        public void AddTheme(Theme theme)
        {
            // Dictionary.Add throws ArgumentException on an id that is already stored, unlike the
            // loader, which skips it.
            themesSets.Add(theme.Id, theme);
        }

        public Theme GetTheme(MinesweeperThemeIds themeId)
        {
            if (themesSets.Keys.Contains(themeId))
            {
                return themesSets[themeId];
            }
            return null;
        }

        public bool SetActiveTheme(MinesweeperThemeIds themeId)
        {
            // If the theme is not loaded, this returns false and leaves CurrentTheme and its event
            // untouched.
            var theme = GetTheme(themeId);
            if (theme != null)
            {
                CurrentTheme = theme;
                return true;
            }
            return false;
        }       
        
        public Theme CurrentTheme
        {
            get
            {
                return _currentTheme;
            }
            set
            {
                // Assigning the same reference raises no event. Assigning null does replace the
                // current theme and notifies handlers with null.
                if (_currentTheme == value) return;
                _currentTheme = value;               
                if (onThemeChanged != null)
                {
                    onThemeChanged(_currentTheme);
                }
            }
        } 
     
    }
}
