/*
 * Looks up texts by key in a CSV resource with one column per language, loaded on the first
 * GetText. The chosen language is cached and saved locally, and SetLanguage notifies listeners so
 * UI can fetch its texts again.
 */
using System;
using System.Collections.Generic;
using Railways.SaveSystem;
using UnityEngine;

namespace Railways
{
    public static class LocalizationManager
    {
        // Same order as the columns of Resources/Localization.csv.
        public enum Languages { English, Turkish, German, Spanish, French }

        const string SaveCode = "language";
        const string TextsFile = "Localization";

        static Languages? current;
        static Dictionary<string, string[]> texts;

        public static Action OnLanguageChanged { get; set; }

        /// <summary>
        /// The first read loads the saved value, defaulting to 0 (English), and keeps it.
        /// </summary>
        public static Languages CurrentLanguage => current ??= (Languages)SaveManager.LoadLocal(SaveCode, 0);

        public static void SetLanguage(Languages language)
        {
            current = language;
            SaveManager.SaveLocal(SaveCode, (int)language);
            OnLanguageChanged?.Invoke();
        }

        public static string GetText(string key)
        {
            if (texts == null)
                LoadTexts();
            int column = (int)CurrentLanguage;
            // Falls back to the key itself when the key is null or unknown, or its row lacks that
            // language's column; with German (2), a row holding only English and Turkish returns
            // the key.
            return key != null && texts.TryGetValue(key, out var row) && column < row.Length ? row[column] : key;
        }

        static void LoadTexts()
        {
            texts = new Dictionary<string, string[]>();
            var file = Resources.Load<TextAsset>(TextsFile);
            if (!file)
                return;
            var lines = file.text.Split('\n');
            // Starts at 1 to skip the header row.
            for (int i = 1; i < lines.Length; i++)
            {
                // TrimEnd drops the \r of Windows line endings; splitting on every comma means a
                // text cell can't contain one.
                var cells = lines[i].TrimEnd('\r').Split(',');
                if (cells.Length > 1)
                    texts[cells[0]] = cells[1..];
            }
        }
    }
}
