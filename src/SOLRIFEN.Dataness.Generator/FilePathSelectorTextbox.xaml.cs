/*
 * User control that pairs a header, a path text box and a browse button; SelectionType chooses
 * between a folder browser and a file picker, and the chosen path goes into the text box that
 * SelectedPath exposes.
 */
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;
using DialogResult = System.Windows.Forms.DialogResult;

namespace SOLRIFEN.Dataness.Generator;
/// <summary>
/// Interaction logic for FilePathSelectorTextbox.xaml
/// </summary>
public partial class FilePathSelectorTextbox : UserControl
{
    public SelectorType SelectionType { get; set; }
    public FilePathSelectorTextbox()
    {
        InitializeComponent();
    }

    public void Clear()
    {
      this.tbPath.Clear();
    }

    public string SelectedPath 
    { 
        get => tbPath.Text; 
        set => tbPath.Text = value; 
    }

    public string Header {  
        get => this.tbHeader.Text; 
        set => this.tbHeader.Text = value; 
    }

    public string? FileFilter { get; set; }

    /// <summary>
    /// Any SelectionType other than Folder opens the file picker, which accepts only files and
    /// paths that exist; cancelling either dialog leaves SelectedPath unchanged.
    /// </summary>
    private void btnSelectPath_Click(object sender, RoutedEventArgs e)
    {
        if (this.SelectionType == SelectorType.Folder)
        {
            FolderBrowserDialog folderDialog = new FolderBrowserDialog();
            if (folderDialog.ShowDialog() == DialogResult.OK)
            {
                this.SelectedPath = folderDialog.SelectedPath;
            }
        }
        else
        {
            OpenFileDialog fileDialog = new OpenFileDialog()
            {
                CheckFileExists = true,
                CheckPathExists = true
            };

            // A blank FileFilter leaves the dialog's default filter in place.
            if (!string.IsNullOrWhiteSpace(this.FileFilter))
            {
                fileDialog.Filter = this.FileFilter;
            }

            // ShowDialog returns bool?, and GetValueOrDefault treats null the same as cancel.
            if (fileDialog.ShowDialog().GetValueOrDefault())
            {
                this.SelectedPath = fileDialog.FileName;
            }
        }
    }
}
