/*
 * Extension methods that let code on any thread clear, remove from and add to an ItemsControl's
 * Items by running the work synchronously on the control's Dispatcher, plus two scroll helpers.
 * Clear uses ScrollView to jump back to the top after emptying, and IsToBottom tells whether a
 * ScrollViewer is scrolled to its end.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DigiBook.Dialog
{
    public static class ControlExtends
    {
        /// <summary>
        /// 返回ItemsControl外的ScrollViewer
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public static ScrollViewer ScrollView(this ItemsControl control)
        {
            // Only the direct logical Parent is checked, so a control nested deeper inside a
            // ScrollViewer gets null here.
            if (control.Parent is ScrollViewer scrollViewer)
            {
                return scrollViewer;
            }
            return null;
        }
        /// <summary>
        /// 清空ItemsControl
        /// </summary>
        /// <param name="control"></param>
        public static void Clear(this ItemsControl control)
        {
            if (control != null)
            {
                // Invoke blocks the caller until the UI thread has run the work.
                control.Dispatcher.Invoke(new Action(() =>
                {
                    control.Items.Clear();
                    // Clearing the DataContext as well means bindings on the control no longer see
                    // the old data.
                    control.DataContext = null;
                    // The null check covers a control whose parent is not a ScrollViewer.
                    control.ScrollView()?.ScrollToTop();
                }));
            }
        }
        /// <summary>
        /// 删除ItemsControl
        /// </summary>
        /// <param name="control"></param>
        public static void Remove(this ItemsControl control, object item)
        {
            if (control != null)
            {
                control.Dispatcher.Invoke(new Action(() =>
                {
                    control.Items.Remove(item);
                }));
            }
        }
        /// <summary>
        /// 添加ItemsControl
        /// </summary>
        /// <param name="control"></param>
        public static int Add(this ItemsControl control, object newItem)
        {
            // Unlike Clear and Remove there is no null check, so a null control throws here; the
            // result is the index Items.Add returns.
            return control.Dispatcher.Invoke(new Func<int>(() =>
            {
                return control.Items.Add(newItem);
            }));
        }

        public static bool IsToBottom(this ScrollViewer view)
        {
            // This is an exact double comparison, and it is also true when nothing can scroll
            // (offset 0, scrollable height 0).
            return view.VerticalOffset == view.ScrollableHeight;
        }
    }
}
