/*
 * Lets the user choose a transcription mode and whether transcripts are kept, storing both choices
 * under the current user's registry key SOFTWARE\WpfApp1 and writing transcripts to disk on
 * request. The constructor loads the stored values into the controls first and only then enables
 * the change handlers. Each handler rewrites both values at once through SaveSettings.
 * SaveTranscribedText reads the toggle's current state, so it only writes a file while that option
 * is on.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Security.Cryptography;

namespace Zenremex
{
    public partial class ParametrageTranscription : Window
    {
        private const string RegistryPath = @"SOFTWARE\WpfApp1";
        private const string RegistryKeyName = "TypeTranscription";
        private const string RegistrySaveTextKey = "SaveTranscripts";

        // Ajouter une variable pour suivre l'initialisation
        private bool _isInitialized = false;
        public ParametrageTranscription()
        {
            InitializeComponent();
            // LoadSettings assigns IsChecked, which raises the Checked and Unchecked handlers; the
            // flag stays false until it returns so those handlers do not save while only some
            // controls hold their loaded values.
            LoadSettings();

            // Marquer comme initialisé après le chargement
            _isInitialized = true;
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Ignorer les événements lors de l'initialisation
            if (!_isInitialized) return;

            SaveSettings();
        }

        private void ToggleSaveTranscript_Checked(object sender, RoutedEventArgs e)
        {
            if (!_isInitialized) return;
            SaveSettings();
        }

        private void ToggleSaveTranscript_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!_isInitialized) return;
            SaveSettings();
        }


        private void SaveSettings()
        {
            // Only RadioAfterPhrase is tested, so any other state, including neither button
            // checked, is stored as TempsReel.
            string transcriptionType = RadioAfterPhrase.IsChecked == true ? "AprèsUnePhrase" : "TempsReel";

            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryPath))
            {
                key.SetValue(RegistryKeyName, transcriptionType);
                // Stored as a DWORD: 1 when checked, 0 otherwise (an indeterminate null state also
                // gives 0); LoadSettings reads it back as an int.
                key.SetValue(RegistrySaveTextKey, ToggleSaveTranscript.IsChecked == true ? 1 : 0, RegistryValueKind.DWord);
            }
        }

        private void LoadSettings()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryPath))
            {
                if (key != null)
                {
                    // A missing value falls back to AprèsUnePhrase; a string matching neither mode
                    // leaves both radio buttons untouched.
                    string savedType = (string)key.GetValue(RegistryKeyName, "AprèsUnePhrase");
                    if (savedType == "AprèsUnePhrase")
                    {
                        RadioAfterPhrase.IsChecked = true;
                    }
                    else if (savedType == "TempsReel")
                    {
                        RadioRealTime.IsChecked = true;
                    }

                    // A missing value defaults to 1, so transcript saving stays on unless a 0 was
                    // stored.
                    object saveValue = key.GetValue(RegistrySaveTextKey, 1);
                    ToggleSaveTranscript.IsChecked = (saveValue != null && (int)saveValue == 1);
                }
                else
                {
                    // Valeurs par défaut
                    RadioAfterPhrase.IsChecked = true;
                    ToggleSaveTranscript.IsChecked = true;
                }
            }
        }

        // Méthode publique pour sauvegarder le texte transcrit
        public void SaveTranscribedText(string text)
        {
            if (ToggleSaveTranscript.IsChecked == true)
            {
                // SpecialFolder.Personal resolves to the user's Documents folder, and transcripts
                // go in a Transcriptions subfolder there.
                string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                string transcriptsFolder = Path.Combine(documentsPath, "Transcriptions");

                // CreateDirectory does nothing when the folder already exists, so it can run on
                // every save.
                Directory.CreateDirectory(transcriptsFolder);

                // Names have one-second precision; a later save in the same second takes a
                // numbered name so it does not overwrite the first file.
                string fileName = $"transcript_{DateTime.Now:yyyyMMdd_HHmmss}.txt";
                string filePath = Path.Combine(transcriptsFolder, fileName);
                // The suffix is built from the base fileName, not from the last candidate, so
                // names run _2, _3 and so on instead of piling suffixes onto each other.
                for (int i = 2; File.Exists(filePath); i++)
                    filePath = Path.Combine(transcriptsFolder, $"{Path.GetFileNameWithoutExtension(fileName)}_{i}.txt");

                // WriteAllText encodes as UTF-8 without a byte order mark.
                File.WriteAllText(filePath, text);
            }
        }
    }
}
