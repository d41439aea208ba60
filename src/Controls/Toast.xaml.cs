/*
 * Shows a message over a panel and fades it out. Show moves itself onto the owner's dispatcher
 * thread if needed, builds the Toast with text, owner and optional property values, logs the
 * message and calls ShowToast. ShowToast queues work on that dispatcher which removes any Toast
 * already in the panel, adds this one, applies the property values and fades its opacity to 0 over
 * 3 seconds. When the fade completes, Sb_Completed takes the toast out of the panel. All Toast
 * instances share one static lock around these removals.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace DigiBook.Controls {
    /// <summary>
    /// Toast.xaml 的交互逻辑
    /// </summary>
    public partial class Toast : UserControl {
        private static NLog.Logger logger = NLog.LogManager.GetLogger(typeof(Toast).FullName);

        private static Object toastLock = new Object();
        private Toast() {
            InitializeComponent();
        }

        /// <summary>
        /// Panel the toast joins; it must be set before ShowToast, since every step uses it.
        /// </summary>
        private Panel Owner {
            get;
            set;
        }
        /// <summary>
        /// Optional property values set on the toast after it joins the panel; null skips this
        /// step.
        /// </summary>
        private Dictionary<DependencyProperty, Object> DPVDic {
            get;
            set;
        }

        ///  <summary>
        ///  弹出Toast提示信息
        ///  </summary>
        private void ShowToast() {
            // BeginInvoke only queues the work, so ShowToast returns before the toast is added.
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
                            // No From is set, so the fade starts at the toast's current opacity,
                            // which a DPVDic entry may have changed.
                            doubleAnimation.To = 0;
                            doubleAnimation.Duration = TimeSpan.FromSeconds(3);
                            Storyboard.SetTarget(doubleAnimation, this);
                            Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath("(UIElement.Opacity)"));
                            sb.Children.Add(
                                doubleAnimation
                            );
                            // Any exception in this block is logged and not rethrown, so a failed
                            // toast is simply not shown.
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
                // Matches are collected first and removed afterwards, because changing Children
                // while enumerating it would break the enumeration.
                List<Object> removeed = new List<object>();
                foreach (object c in this.Owner.Children) {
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
        /// Owner must be non-null; dpvs may be null.
        /// </summary>
        public static void Show(Panel owner, Dictionary<DependencyProperty, Object> dpvs, string msg) {
            // The Toast is built on the owner's thread, whichever thread calls.
            if (!owner.Dispatcher.CheckAccess()) {
                owner.Dispatcher.BeginInvoke(new Action(() => Show(owner, dpvs, msg)));
                return;
            }
            Toast toast = new Toast();
            toast.tbMsg.Text = msg;
            toast.Owner = owner;
            toast.DPVDic = dpvs;
            logger.Info("屏幕提示：" + msg);
            toast.ShowToast();
        }
    }
}
