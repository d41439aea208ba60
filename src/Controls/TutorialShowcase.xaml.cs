/*
 * Shows the .jpg files in the folder named by ImgFolder one at a time as a tutorial slideshow.
 * Setting ImgFolder, or calling show, runs OnValueChanged, which lists the folder's top-level .jpg
 * files, shows the first and hides the previous label. A missing folder or any exception collapses
 * the control. Clicking the image moves to the next picture and closes the control after the last
 * one. The previous label steps back and hides itself on the first image, and the other label
 * closes the control.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DigiBook.Controls {
    /// <summary>
    /// TutorialShowcase.xaml 的交互逻辑
    /// </summary>
    public partial class TutorialShowcase : UserControl {
        public static readonly DependencyProperty ImgFolderProperty = DependencyProperty.Register(
            "ImgFolder", typeof(string), typeof(TutorialShowcase), new PropertyMetadata("", OnValueChanged));
        public string ImgFolder {
            get {
                return (string)GetValue(ImgFolderProperty);
            }
            set {
                SetValue(ImgFolderProperty, value);
            }
        }

        /// <summary>
        /// File list and current position, shared by the click handlers; fi stays null until a
        /// folder that exists is loaded.
        /// </summary>
        private FileInfo[] fi;
        private int CurfiIndex;

        private static void OnValueChanged(DependencyObject dpobj, DependencyPropertyChangedEventArgs e) {
            TutorialShowcase tutorialShowcase = dpobj as TutorialShowcase;
            tutorialShowcase.ImgFolder = (e.NewValue) as string;
            try {
                if (Directory.Exists(tutorialShowcase.ImgFolder)) {
                    DirectoryInfo di = new DirectoryInfo(tutorialShowcase.ImgFolder);
                    tutorialShowcase.fi = di.GetFiles("*.jpg", SearchOption.TopDirectoryOnly);
                    // With no .jpg files, the index and the image are left as they were.
                    if (tutorialShowcase.fi.Count() > 0) {
                        tutorialShowcase.CurfiIndex = 0;
                        tutorialShowcase.Pre_label.Visibility = Visibility.Collapsed;
                        tutorialShowcase.img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(tutorialShowcase.fi[tutorialShowcase.CurfiIndex].FullName));
                    }
                } else {
                    tutorialShowcase.Visibility = Visibility.Collapsed;
                }
            } catch (Exception) {
                tutorialShowcase.Visibility = Visibility.Collapsed;
            }

        }
        public TutorialShowcase() {
            this.InitializeComponent();
        }
        /// <summary>
        /// Reruns the change callback with the current folder, reloading the list and starting
        /// again at the first image.
        /// </summary>
        public void show() {
            // Shown first, so a missing folder or a failed load can still hide it.
            this.Visibility = Visibility.Visible;
            TutorialShowcase.OnValueChanged(this, new DependencyPropertyChangedEventArgs(ImgFolderProperty, "", ImgFolder));
        }
        /// <summary>
        /// Example with 3 files: from index 2 it becomes 3, which is not below 3, so the control
        /// collapses and the index stays 3.
        /// </summary>
        private void Image_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            this.CurfiIndex++;
            if (this.CurfiIndex < this.fi.Count()) {
                this.img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(fi[this.CurfiIndex].FullName));
                this.Pre_label.Visibility = Visibility.Visible;
            } else {
                this.Visibility = Visibility.Collapsed;
            }
        }
        private void Label_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            this.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Example: from index 2 it shows the second image; from index 1 it shows the first and
        /// hides this label. Below 0 nothing changes, and a hidden label normally keeps it from
        /// getting there.
        /// </summary>
        private void Pre_Label_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            CurfiIndex--;
            if (CurfiIndex > 0) {
                this.img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(this.fi[this.CurfiIndex].FullName));
            } else if (CurfiIndex == 0) {
                this.img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(this.fi[this.CurfiIndex].FullName));
                this.Pre_label.Visibility = Visibility.Collapsed;
            }
        }
    }
}
