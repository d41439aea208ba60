/*
 * Shows a fading overlay on a panel in the same way as Toast, but the fade lasts 5 seconds and
 * Show sets no message text. Show builds the control on the calling thread and calls ShowToast,
 * which queues the rest onto the owner's dispatcher: clear earlier toasts, add this one, apply the
 * property values, start the fade. When the fade finishes, Sb_Completed removes the control from
 * the panel. Its static lock is separate from the one Toast uses.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace DigiBook.Controls {
    /// <summary>
    /// Toast4FirstBook.xaml 的交互逻辑
    /// </summary>
    public partial class Toast4FirstBook : UserControl {
        private static NLog.Logger logger = NLog.LogManager.GetLogger(typeof(Toast).FullName);

        private static Object toastLock = new Object();
        private Toast4FirstBook() {
            InitializeComponent();
        }

        /// <summary>
        /// Panel the control is added to and later removed from; ShowToast and both removal paths
        /// dereference it.
        /// </summary>
        private Panel Owner {
            get;
            set;
        }
        /// <summary>
        /// Property values applied after the control joins the panel; null leaves it with its
        /// defaults.
        /// </summary>
        private Dictionary<DependencyProperty, Object> DPVDic {
            get;
            set;
        }

        ///  <summary>
        ///  弹出Toast提示信息
        ///  </summary>
        private void ShowToast() {
            // The work runs later on the owner's dispatcher, so Show returns before anything is
            // visible.
            this.Owner.Dispatcher.BeginInvoke(
                new Action(
                    delegate () {
                        try {
                            // 清除其他已经存在的Toast提示
                            this.RemovePreToast();
                            Tag = "toast___1";
                            // 将Toast提示加到父控件中
                            this.Owner.Children.Add(this);
                            if (this.DPVDic != null) {
                                foreach (var kv in this.DPVDic) {
                                    this.SetValue(kv.Key, kv.Value);
                                }
                            }
                            // 添加动画效果
                            var sb = new Storyboard();
                            // 透明度的动画动画
                            DoubleAnimation doubleAnimation = new DoubleAnimation();
                            doubleAnimation.To = 0;
                            // Opacity goes from its current value to 0 over 5 seconds, then
                            // Completed fires.
                            doubleAnimation.Duration = TimeSpan.FromSeconds(5);
                            Storyboard.SetTarget(doubleAnimation, this);
                            Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath("(UIElement.Opacity)"));
                            sb.Children.Add(
                                doubleAnimation
                            );
                            // Exceptions in this block go to the log only.
                            sb.Completed += this.Sb_Completed;
                            sb.Begin();
                        } catch (System.Exception ex) {
                            logger.Error(ex);
                        }
                    }
                ));
        }

        private void Sb_Completed(object sender, EventArgs e) {
            // 为了保证在多线程下不会出现异常
            lock (toastLock) {
                this.Owner.Children.Remove(this);
            }
        }
        private void RemovePreToast() {
            lock (toastLock) {
                // Matches are gathered before removal so Children is not changed while it is
                // enumerated.
                List<Object> removeed = new List<object>();
                foreach (object c in this.Owner.Children) {
                    // The test is for Toast, so Toast controls already in the panel are hidden and
                    // removed before this one appears.
                    if (c is Toast) {
                        (c as Toast).Visibility = Visibility.Collapsed;
                        removeed.Add(c);
                    }
                }
                foreach (object c in removeed) {
                    this.Owner.Children.Remove(c as Toast);
                }
            }
        }

        /// <summary>
        /// Owner must be non-null.
        /// </summary>
        public static void Show(Panel owner, Dictionary<DependencyProperty, Object> dpvs, string msg ="") {
            new Toast4FirstBook() {
                Owner = owner,
                DPVDic = dpvs
            }.ShowToast();
        }
    }
}
