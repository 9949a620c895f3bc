using System;
using System.IO;
using System.Reflection;
using System.Windows;
using Microsoft.Win32;

namespace FileSorter
{
    public partial class MainWindow : Window
    {
        private FileSystemWatcher _watcher;
        private string _downloadsPath;
        private bool _isSortingEnabled = false;

        public MainWindow()
        {
            InitializeComponent();
            // Downloads is assumed to sit directly under the user profile, since the path is built
            // by hand.
            _downloadsPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + @"\Downloads";
            SetupAutostart();
            SetupFileWatcher();
        }

        // АВТОЗАПУСК
        private void SetupAutostart()
        {
            try
            {
                // A missing key or denied write ends in the empty catch, so startup registration
                // fails silently and the window still opens.
                RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                key.SetValue("FileSorter", Assembly.GetExecutingAssembly().Location);
            }
            catch { }
        }

        private void SetupFileWatcher()
        {

            _watcher = new FileSystemWatcher(_downloadsPath)
            {
                NotifyFilter = NotifyFilters.FileName,
                EnableRaisingEvents = false
            };
            // Renamed also goes to this handler, so a file that gets its final extension through a
            // rename is still sorted. FullPath then holds the new name.
            _watcher.Created += OnFileCreated;
            _watcher.Renamed += OnFileCreated;
        }

        private void OnFileCreated(object sender, FileSystemEventArgs e)
        {
            // Watcher events arrive off the UI thread, and SortFile reads checkboxes, so it must
            // run through the Dispatcher.
            if (_isSortingEnabled) Dispatcher.Invoke(() => SortFile(e.FullPath));
        }

        private void ToggleSorting_Click(object sender, RoutedEventArgs e)
        {
            _isSortingEnabled = !_isSortingEnabled;
            _watcher.EnableRaisingEvents = _isSortingEnabled;
            btnToggle.Content = _isSortingEnabled ? "🛑 Остановить автосортировку" : "🚀 Включить автосортировку";
        }

        private void SortNow_Click(object sender, RoutedEventArgs e)
        {
            foreach (var file in Directory.GetFiles(_downloadsPath)) SortFile(file);
			MessageBox.Show("Done!", "Done!", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void SortFile(string filePath)
        {
            // Lowercasing lets ".JPG" match. A name without an extension yields an empty string
            // and stays put.
            string ext = Path.GetExtension(filePath).ToLower();
            string targetFolder = null;

            if (cbExe.IsChecked == true && ext == ".exe")
                targetFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            else if (cbVideo.IsChecked == true && (ext == ".mp4" || ext == ".mov"))
                targetFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
            else if (cbDocs.IsChecked == true && (ext == ".bat" || ext == ".dll" || ext == ".txt"))
                targetFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            else if (cbMusic.IsChecked == true && (ext == ".mp3" || ext == ".wav"))
                targetFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
            else if (cbImages.IsChecked == true && (ext == ".jpg" || ext == ".png" || ext == ".webp"))
                targetFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

            if (targetFolder != null)
            {
                try
                {
                    string dest = Path.Combine(targetFolder, Path.GetFileName(filePath));
                    // An existing destination is never overwritten. Such files, and any whose move
                    // throws, stay in Downloads.
                    if (!File.Exists(dest)) File.Move(filePath, dest);
                }
                catch { }
            }
        }
    }
}
