/*
 * Hosts a live preview of the XAML produced by a ViewLayoutViewModel and keeps it in step with the
 * editor. The constructor puts the preview host in a vertical StackPanel inside a ScrollViewer,
 * then ConnectEditor adds a hidden design view below the preview, a context menu, and handlers for
 * focus, unload and view model events. When XamlCode changes, the preview is parsed again. When
 * CurrentItem changes, the matching preview element is painted yellow and its size is reported;
 * canvas items also get a draggable thumb that moves the element and stores its position back on
 * the item. While layout editing is on, focus in the preview selects the matching item. Unload
 * removes the subscriptions, menu commands and data contexts.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows;
using ViewMaker.Core.ViewModels;
using System.Windows.Media.Imaging;
using System.Collections.Generic;

namespace ViewMaker.Core.Silverlight
{
    class SlViewLayoutViewConnector : DependencyObject
    {
        /// <summary>
        /// The editor supplies XAML and selection. content is the outer host that receives the
        /// ScrollViewer, targetContent shows the parsed preview, panel stacks the preview above the
        /// design view, and view is the design view built from the editor.
        /// </summary>
        ViewLayoutViewModel editor;
        ContentControl content;
        ContentControl targetContent;
        StackPanel panel;
        FrameworkElement view;

        // 有効フラグ
        bool isLayoutActive;

        // プレビュー用のサム
        Thumb preThumb;
        // プレビュー対象オリジナルエレメント
        FrameworkElement preElement;
        // プレビュー対象のバックグラウンドカラー
        Brush preBackColor;

        // コンストラクタ
        public SlViewLayoutViewConnector(ContentControl parent, ContentControl target, ViewLayoutViewModel editor)
        {
            this.editor = editor;
            this.content = parent;
            this.targetContent = target;
            // Inside a vertical StackPanel the preview is measured with unlimited height, so its
            // full size is left for the ScrollViewer to scroll.
            target.VerticalAlignment = VerticalAlignment.Top;

            // 向きを固定するスタックパネル
            panel = new StackPanel();
            panel.Orientation = Orientation.Vertical;
            panel.VerticalAlignment = VerticalAlignment.Top;
            panel.Children.Add(target);

            // スクロールの設定
            ScrollViewer scrollViewer = new ScrollViewer();
            scrollViewer.Content = panel;
            scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            scrollViewer.BorderThickness = new Thickness(0);

            content.Content = scrollViewer;

            // Must run after panel is built, because ConnectEditor appends the design view to it.
            ConnectEditor();
        }


        //--------------------------------------
        // ビューエレメントのメニュー用テキストを作成する
        //--------------------------------------
        StackPanel CreateContentMenuItem(string uri, string text)
        {
            StackPanel stackPanel = new StackPanel() { Orientation = Orientation.Vertical };
            stackPanel.Margin = new Thickness(5);

            // The image is a relative resource in the SilverlightViewMaker.Core assembly's Images
            // folder; uri is only the file name.
            stackPanel.Children.Add(new Image() { Source = new BitmapImage(new Uri("/SilverlightViewMaker.Core;component/Images/" + uri, UriKind.Relative)) });
            stackPanel.Children.Add(new TextBlock() { Text = text });

            return stackPanel;
        }

        //--------------------------------------
        // エディターのコネクションを行う
        //--------------------------------------
        void ConnectEditor()
        {
            // 画面デザイン用表示エレメントを生成
            view = (FrameworkElement)ViewUtil.BuildContent(editor, false);
            // The design view stays collapsed until the Edit Layout menu item is chosen.
            view.Visibility = Visibility.Collapsed;

            // 編集用のエレメントを登録
            panel.Children.Add(view);

            // コンテキストメニュー

            ContextMenu menu = new ContextMenu();
            // The menu is attached to the preview host, so right-clicking the preview opens it.
            ContextMenuService.SetContextMenu(targetContent, menu);

            MenuItem setItem;
            menu.Items.Add(setItem = new MenuItem() { Header = CreateContentMenuItem("edit.png", "Edit Layout") });
            // Edit Layout both shows the design view and turns on focus-based selection; the view
            // model's Hide command turns both off again.
            setItem.Command = new RelayCommand(() =>
            {
                view.Visibility = Visibility.Visible;
                isLayoutActive = true;
            }, null);

            menu.Items.Add(new Separator());

            MenuItem menuShowXaml;
            menu.Items.Add(menuShowXaml = new MenuItem() { Header = "Show XAML" });
            menuShowXaml.Command = editor.ShowXamlCommand;

            MenuItem menuShowLayout;
            menu.Items.Add(menuShowLayout = new MenuItem() { Header = "Show Layout" });
            menuShowLayout.Command = editor.ShowLayoutViewerCommand;


            // イベント登録

            targetContent.Unloaded += content_Unloaded;
            targetContent.GotFocus += Content_GotFocus;

            // These two subscriptions drive the highlight, the preview rebuild, hiding, and
            // element lookup.
            editor.PropertyChanged += ViewModel_PropertyChanged;
            editor.ViewCommandNotified += ViewModel_ViewCommandNotified;


        }

        //--------------------------------------
        // エディターのデコネクションを行う
        //--------------------------------------
        void content_Unloaded(object sender, RoutedEventArgs e)
        {
            // メニュー解除
            foreach (var mi in ContextMenuService.GetContextMenu(targetContent).Items.OfType<MenuItem>())
            {
                // OfType skips the Separator, and clearing each item's Command detaches it from
                // the editor's commands before the menu is removed.
                mi.Command = null;
            }
            ContextMenuService.SetContextMenu(targetContent, null);

            // モデル解除
            editor.Close();

            // アンバインド

            targetContent.Unloaded -= content_Unloaded;

            targetContent.GotFocus -= Content_GotFocus;

            editor.PropertyChanged -= ViewModel_PropertyChanged;
            editor.ViewCommandNotified -= ViewModel_ViewCommandNotified;


            // Removes both the preview host and the design view from the stack panel.
            panel.Children.Clear();

            // データコンテキストの循環参照も解除する
            targetContent.DataContext = null;
            view.DataContext = null;
        }

        /// <summary>
        /// GotFocus bubbles up from any focused descendant of the preview; OriginalSource is that
        /// descendant.
        /// </summary>
        private void Content_GotFocus(object sender, RoutedEventArgs e)
        {
            if (isLayoutActive)
            {
                SyncViewModelTree(e.OriginalSource as DependencyObject);
            }
        }

        //--------------------------------------
        // フォーカスをもとにツリー同期
        //--------------------------------------
        void SyncViewModelTree(DependencyObject obj)
        {
            if (obj == null)
            {
                return;
            }

            // UIによってはフォーカスを設定していないトリガがあり、上位タブを差したりするので
            // これを防ぐ
            FrameworkElement ui = obj as FrameworkElement;
            // A named element is offered to the editor first, and a match ends the walk, so the
            // innermost named match wins over its containers.
            if (ui != null && ui.Name != null)
            {
                if (editor.SelectByName(ui.Name))
                {
                    return;
                }
            }

            // Unmatched UIElements pass to their visual parent, and the walk stops at null or at a
            // non-UIElement. For example, focus on a TextBox inside an unnamed Border inside a
            // Grid named X selects X if the TextBox's name is not matched.
            if (obj is UIElement)
            {
                SyncViewModelTree(VisualTreeHelper.GetParent(obj));
            }
        }

        //--------------------------------------
        // viewmodelからの通知
        //--------------------------------------
        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A CurrentItem change moves the highlight. A XamlCode change rebuilds the preview,
            // which then reapplies the highlight itself.
            if (e.PropertyName == "CurrentItem")
            {
                UpdateMarker(editor.CurrentItem);
            }
            if (e.PropertyName == "XamlCode")
            {
                RefreshTarget();
            }
        }

        /// <summary>
        /// Lets UpdateMarker be queued on the Dispatcher after the preview content is replaced.
        /// </summary>
        delegate void UpdateMarkerDelegate(ViewLayoutItem current);

        //--------------------------------------
        // ビューモデルからのコマンドディスパッチ
        //--------------------------------------
        void ViewModel_ViewCommandNotified(object sender, ViewCommandEventArgs e)
        {
            switch (e.Command)
            {
                case "Hide":
                    // XAMLエディターが閉じられたら、全ビューを元に戻す
                    isLayoutActive = false;
                    view.Visibility = Visibility.Collapsed;
                    UpdateMarker(null);
                    break;
                case "GetElement":
                    // GetElement is a request and reply: the view model passes a name and reads
                    // back the element FindById finds starting at the outer host, which holds both
                    // the preview and the design view.
                    ViewLayoutViewModel.GetElementCommandInfo info = e.Parameter as ViewLayoutViewModel.GetElementCommandInfo;
                    if (info != null)
                    {
                        info.Element = FindById(this.content, info.Name);
                    }
                    break;
            }
        }

        //--------------------------------------
        // プレビュー更新
        //--------------------------------------
        void UpdateMarker(ViewLayoutItem current)
        {
            // 元に戻す
            ResetBackColorThumb();

            if (current != null)
            {
                // The preview element is looked up by the item's name; if none is found, nothing
                // stays highlighted.
                var m = FindById(this.targetContent, current.Name);
                if (m != null)
                {
                    if (preElement != m)
                    {
                        // 色保存
                        preBackColor = GetBackgroundElement(m);

                        // 対象を黄色に
                        SetBackgroundElement(m, new SolidColorBrush(Colors.Yellow));

                        preElement = m;

                        // インフォ作成
                        this.MakeInfoText(m);

                        // Only items placed on a canvas get a drag thumb.
                        if (current.Control.IsCanvasElement)
                        {
                            this.MakeCanvasThumb(m);
                        }
                    }
                }
            }
        }

        //--------------------------------------
        // プレビュー対象を元に戻す
        //--------------------------------------
        void ResetBackColorThumb()
        {
            if (preElement != null)
            {
                // Restores the saved brush, which may be null if the element had none.
                SetBackgroundElement(preElement, preBackColor);
            }

            if (preThumb != null)
            {
                // The thumb is hidden rather than removed, so MakeCanvasThumb can find it again by
                // name and reuse it.
                preThumb.Visibility = Visibility.Collapsed;
            }

            this.preElement = null;
            this.preThumb = null;
            // The size text is cleared along with the highlight so it does not describe an element
            // that is no longer marked.
            editor.InfoText = "";
        }

        //--------------------------------------
        // エディタブラウンド処理
        //--------------------------------------
        void SetBackgroundElement(FrameworkElement element, Brush color)
        {
            // Only Control and Panel carry a Background here; other element types, such as a
            // TextBlock, are left as they are.
            if (element is Control)
            {
                ((Control)element).Background = color;
            }
            if (element is Panel)
            {
                ((Panel)element).Background = color;
            }
        }

        /// <summary>
        /// Matches SetBackgroundElement: returns null for null input or for types whose Background
        /// is not handled.
        /// </summary>
        Brush GetBackgroundElement(FrameworkElement element)
        {
            if (element == null)
            {
                return null;
            }
            if (element is Control)
            {
                return ((Control)element).Background;
            }
            if (element is Panel)
            {
                return ((Panel)element).Background;
            }
            return null;
        }

        //--------------------------------------
        // キャンバスエレメントに対してサムを表示
        //--------------------------------------
        void MakeCanvasThumb(FrameworkElement ele)
        {
            // 親のキャンパスを探す
            Canvas parentCanvas = null;
            // parent ends as the last FrameworkElement below the nearest Canvas ancestor, which is
            // the Canvas child that holds Canvas.Left and Canvas.Top. It is the element itself
            // when its parent is the canvas.
            FrameworkElement parent = ele;
            DependencyObject linkparent = ele.Parent;
            while (linkparent != null)
            {
                // キャンバスだったらリンク処理をやめる
                if (linkparent is Canvas)
                {
                    parentCanvas = (Canvas)linkparent;
                    break;
                }

                // エレメントならば保存する
                if (linkparent is FrameworkElement)
                {
                    parent = (FrameworkElement)linkparent;

                }
                // The first step uses the logical Parent; every later step climbs the visual tree.
                linkparent = VisualTreeHelper.GetParent(linkparent);
            }


            if (parentCanvas != null)
            {
                // サムを取り出す
                var thumbName = parentCanvas.Name + "__CanvasThumb";
                Thumb thum = (Thumb)FindById(this.targetContent, thumbName);
                if (thum == null)
                {
                    // ないので新規に作る

                    // サムを作成
                    thum = new Thumb();
                    thum.Name = thumbName;
                    thum.Width = 10;
                    thum.Height = 10;
                    thum.Background = new SolidColorBrush(Colors.Yellow);

                    // キャンパスに登録
                    parentCanvas.Children.Add(thum);

                    // The drag handler is attached only when the thumb is created, so a reused
                    // thumb is not subscribed twice.
                    thum.DragDelta += thumb_DragDelta;
                }

                // 表示

                thum.Visibility = Visibility.Visible;
                // Puts the thumb at the bottom-right corner of the canvas child. With Top 20,
                // ActualHeight 50 and a thumb height of 10, the thumb's Top is 60.
                Canvas.SetTop(thum, Canvas.GetTop(parent) + parent.ActualHeight - thum.Height);
                Canvas.SetLeft(thum, Canvas.GetLeft(parent) + parent.ActualWidth - thum.Width);

                this.preThumb = thum;
                // The Tag list holds the elements that move with the thumb, and thumb_DragDelta
                // reads it.
                this.preThumb.Tag = new List<FrameworkElement>(new FrameworkElement[] { parent });
            }
        }

        //--------------------------------------
        // 大きさ表示のInfoを作成
        //--------------------------------------
        void MakeInfoText(FrameworkElement ele)
        {
            // A NaN size shows as *; otherwise the value has one decimal place, so 120.456 by 30
            // gives SIZE: 120.5 x 30.0.
            string dis = string.Format("SIZE: {0} x {1}",
                double.IsNaN(ele.ActualWidth) ? "*" : ele.ActualWidth.ToString("0.0"),
                double.IsNaN(ele.ActualHeight) ? "*" : ele.ActualHeight.ToString("0.0")
                );

            editor.InfoText = dis;

        }

        //--------------------------------------
        // サム移動で連動して対象を移動する
        //--------------------------------------
        void thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Thumb thum = (Thumb)sender;
            // The thumb and every tagged element move by the same delta, so they stay lined up.
            Canvas.SetLeft(thum, Canvas.GetLeft(thum) + e.HorizontalChange);
            Canvas.SetTop(thum, Canvas.GetTop(thum) + e.VerticalChange);

            var tag = (List<FrameworkElement>)thum.Tag;
            foreach (var item in tag)
            {
                Canvas.SetLeft(item, Canvas.GetLeft(item) + e.HorizontalChange);
                Canvas.SetTop(item, Canvas.GetTop(item) + e.VerticalChange);
            }

            // 保存
            editor.CurrentItem.Control.CanvasLeft = (int)Canvas.GetLeft(tag.First());
            editor.CurrentItem.Control.CanvasTop = (int)Canvas.GetTop(tag.First());

        }

        /// <summary>
        /// ターゲットエレメントから容易に求められるよう名前を元に検索する
        /// </summary>
        /// <param name="target"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        FrameworkElement FindById(FrameworkElement target, string name)
        {
            return SlFrameworkExtension.FindById(target, name);
        }

        //--------------------------------------
        // ビューリフレッシュ対応
        //--------------------------------------
        void RefreshTarget()
        {
            String xaml = editor.XamlCode;

            try
            {
                // A null XamlCode clears the preview; otherwise the parsed root is cast to
                // FrameworkElement.
                FrameworkElement element = xaml == null ? null : (FrameworkElement)XamlReader.Parse(xaml);

                targetContent.Content = element;

                // エレメントが差し代わるとサムが無効になってしまう対策として
                // リセット
                preThumb = null;
                preElement = null;
                // The marker fields belong to the replaced tree, so they are dropped without
                // restoring colours. The highlight is queued on the Dispatcher and runs after this
                // call returns, once the new content is set.
                Dispatcher.BeginInvoke(new UpdateMarkerDelegate(UpdateMarker), editor.CurrentItem);
            }
            catch (XamlParseException pe)
            {
                // パースエラーは画面にあわせて表示する
                string line = pe.LineNumber > 0 ? xaml.Split('\n').Skip(pe.LineNumber - 1).First() : "";
                targetContent.Content = pe.Message + "\n" + line;
            }
            catch (Exception ex)
            {
                // Any other failure, including a root that is not a FrameworkElement, shows only
                // the message in the preview.
                targetContent.Content = ex.Message;
            }
        }
    }
}
