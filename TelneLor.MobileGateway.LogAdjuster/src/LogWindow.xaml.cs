using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.IO;

namespace TelneLor.MobileGateway.LogAdjuster
{
    /// <summary>
    /// Interaction logic for LogWindow.xaml
    /// </summary>

    public partial class LogWindow : Window
    {
        List<LogConfig> logConfigs;

        public LogWindow()
        {
            InitializeComponent();

            try
            {
                //first, find an definitions
                // NOTE: currently the exe MUST be run from it's directory, otherwise this won't find the definitions

                DirectoryInfo dir = new DirectoryInfo(".");

                // The search is relative to the working directory, not the executable's folder,
                // and looks only one level of subfolders deep.
                IEnumerable<FileInfo> infos = dir.GetFiles("*LogConfigurations.xml"); //initialize w/ FileInfos in current dir

                // Union drops duplicate FileInfo references, but two FileInfo objects for the same
                // path are different objects, so it behaves like a plain concatenation here.
                infos = infos.Union(dir.GetDirectories() //now search in all subdirs
                  .SelectMany(subDir => subDir.GetFiles("*LogConfigurations.xml") //get all matching FileInfos 
                  )); //flatten

                IEnumerable<string> filenames = infos.Select(info => info.FullName);

                // Entries whose file is missing or whose XPath matches nothing are dropped here,
                // so LoadCurrentValue below only throws when the level attribute cannot be parsed.
                logConfigs = filenames.SelectMany(path => LogConfig.LoadDefinitions(path)) //load all definitions  
                                  .Where(cfg => cfg.Exists())//filter non-existent file / log configs
                                  .ToList();
                logConfigs.ForEach(cfg => cfg.LoadCurrentValue()); //load the current log value
                ICollectionView view = CollectionViewSource.GetDefaultView(logConfigs);
                // Grouping by Product supplies the group header names shown by the ListView's
                // GroupStyle.
                view.GroupDescriptions.Add(new PropertyGroupDescription("Product"));
                listViewLogs.ItemsSource = view;
                
            }
            catch (Exception ex)
            {
                //just terminate the tool if any exception occurs above
                MessageBox.Show(ex.ToString());
                // Shutdown only queues the exit, so the constructor still returns and the window
                // may be created before the application closes.
                Application.Current.Shutdown(1);
            }
        }

        /// <summary>
        /// Every entry is written back, even ones whose level was not changed.
        /// </summary>
        private void ok_Click(object sender, RoutedEventArgs e)
        {
            //apply the new config values
            logConfigs.ForEach(cfg => cfg.Apply());
            Close();
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
