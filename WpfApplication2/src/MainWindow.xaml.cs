/*
 * Lets the user pick a web log file, then counts its lines by operating system family, parsed by
 * UAParser from the user-agent in each line's sixth tab-separated field. The first button puts the
 * chosen path in textBox1, and the second reads that path, so a path must be chosen or typed
 * first. Results go to tb1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UAParser;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;

namespace WpfApplication2
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            // Set filter for file extension and default file extension 
            dlg.DefaultExt = ".log";
            // Both entries share one label but match .log and .txt.
            dlg.Filter = "Web log Files (*.log)|*.log|Web log Files (*.txt)|*.txt";
            // Display OpenFileDialog by calling ShowDialog method 
            Nullable<bool> result = dlg.ShowDialog();


            // Get the selected file name and display in a TextBox 
            if (result == true)
            {
                string fileName = dlg.FileName;

                textBox1.Text = fileName;
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            int lineNum = 0;

            // Only an empty path is rejected; a missing file makes the StreamReader constructor
            // throw.
            if (textBox1.Text == "")
            {
                MessageBox.Show("please select file to analyze", "Error");
                return;
            }

            string line;
            Dictionary<string, int> dict = new Dictionary<string, int>();

            var uaParser = Parser.GetDefault();

            var file = new StreamReader(textBox1.Text);
            try
            {
                while ((line = file.ReadLine()) != null)
                {
                    lineNum++;


                    string[] tabs = line.Split('\t');
                    // A line with fewer than six fields throws IndexOutOfRangeException, which
                    // ends the read before any result is shown.
                    string browser = tabs[5];

                    var clientInfo = uaParser.Parse(browser);

                    int count;
                    // First sight of a family stores 1; three Windows lines give "Windows : 3".
                    dict[clientInfo.OS.Family] = dict.TryGetValue(clientInfo.OS.Family, out count) ? count + 1 : 1;
                }
            }
            finally
            {
                // Closed even when a line cannot be parsed.
                file.Close();
            }

            tb1.Text = lineNum + " Lines were loaded\n";
            foreach (KeyValuePair<string, int> item in dict)
            {
                tb1.Text += item.Key.ToString() + " : " + item.Value.ToString() + "\n";
            }

            // The window is resized only after results are written.
            Application.Current.MainWindow.Height = 626;
        }
    }
}
