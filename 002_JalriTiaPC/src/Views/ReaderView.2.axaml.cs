/*
 * Builds in code the visual tree for one reader content block: a padded vertical stack holding the
 * block's images, its formatted text, a row with a comment button and reactions, and its
 * footnotes. Values for each block bind to the item's own data context. Reader-wide settings and
 * the comments command are reached through FromReader, which climbs to an ItemsControl ancestor
 * and reads its DataContext. Nested item and panel templates come from Build_2 through Build_5,
 * each given the same service provider.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using JalriTia.PC.Converters;

namespace JalriTia.PC.Views;

public partial class ReaderView : UserControl
{
    private static partial class XamlClosure_20
    {
        public static object Build_1(IServiceProvider e)
        {
            var root = new StackPanel
            {
                Margin = new Thickness(24, 0, 24, 0)
            };

            var images = new ItemsControl
            {
                ItemTemplate = new FuncDataTemplate<object>((_, _) => (Control)Build_2(e))
            };
            images.Bind(ItemsControl.ItemsSourceProperty, new Binding("Images"));
            root.Children.Add(images);

            var text = new TextBlock
            {
                TextWrapping = TextWrapping.Wrap,
                LineSpacing = 6
            };
            // Inline content comes from the block's Runs through a converter, and weight follows
            // the block type.
            text.Bind(TextBlock.InlinesProperty, new Binding("Runs")
            {
                Converter = FormattedRunsToInlinesConverter.Instance
            });
            text.Bind(TextBlock.FontWeightProperty, new Binding("BlockType")
            {
                Converter = BlockTypeToFontWeightConverter.Instance
            });
            // FromReader returns a new Binding on every call, so setting Converter here affects
            // only this font family binding.
            var fontFamily = FromReader("Settings.FontFamily");
            fontFamily.Converter = FontFamilyPreferenceConverter.Instance;
            text.Bind(TextBlock.FontFamilyProperty, fontFamily);
            // The colour depends on both theme and custom colour, and the multi-binding re-runs
            // the converter when either one changes.
            text.Bind(TextBlock.ForegroundProperty, new MultiBinding
            {
                Converter = ReaderThemeToTextColorConverter.Instance,
                Bindings =
                {
                    FromReader("Settings.Theme"),
                    FromReader("Settings.CustomTextColor")
                }
            });
            // The converter receives the block type and the reader's font size together, so the
            // size is derived from both.
            text.Bind(TextBlock.FontSizeProperty, new MultiBinding
            {
                Converter = BlockTypeFontSizeMultiConverter.Instance,
                Bindings =
                {
                    new Binding("BlockType"),
                    FromReader("Settings.FontSize")
                }
            });
            root.Children.Add(text);

            var actions = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 6,
                Margin = new Thickness(0, 2, 0, 0)
            };

            var comments = new Button
            {
                FontSize = 11,
                Padding = new Thickness(6, 2, 6, 2),
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // A count of 3 shows as "💬 3".
            comments.Bind(ContentControl.ContentProperty, new Binding("CommentCount")
            {
                StringFormat = "💬 {0}"
            });
            comments.Bind(Visual.IsVisibleProperty, new Binding("HasComments"));
            comments.Bind(Button.CommandProperty, FromReader("OpenCommentsCommand"));
            // An empty path binds the block item itself, so the command receives the block whose
            // comments were clicked.
            comments.Bind(Button.CommandParameterProperty, new Binding());
            actions.Children.Add(comments);

            var reactions = new ItemsControl
            {
                ItemsPanel = new FuncTemplate<Panel>(() => (Panel)Build_3(e)),
                ItemTemplate = new FuncDataTemplate<object>((_, _) => (Control)Build_4(e))
            };
            reactions.Bind(ItemsControl.ItemsSourceProperty, new Binding("Reactions"));
            reactions.Bind(Visual.IsVisibleProperty, new Binding("HasReactions"));
            actions.Children.Add(reactions);

            root.Children.Add(actions);

            var notes = new ItemsControl
            {
                ItemTemplate = new FuncDataTemplate<object>((_, _) => (Control)Build_5(e))
            };
            notes.Bind(ItemsControl.ItemsSourceProperty, new Binding("Footnotes"));
            root.Children.Add(notes);

            return root;
        }

        /// <summary>
        /// Prefixes the path with DataContext and searches upward for the first ItemsControl, so
        /// "Settings.Theme" resolves against that control's data context, not the block item.
        /// </summary>
        private static Binding FromReader(string path) =>
            new Binding("DataContext." + path)
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(ItemsControl)
                }
            };
    }
}
