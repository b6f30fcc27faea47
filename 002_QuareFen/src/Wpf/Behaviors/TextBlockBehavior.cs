/*
 * Attached properties that fill a TextBlock with inlines parsed from a markup string. Setting
 * RichText runs RichTextChanged, which turns newlines into LineBreak elements, wraps the text in a
 * Span and loads it with XamlReader. Hyperlinks at the top level of that Span open their URI
 * through the shell and get a style from application resources. RichTextPreserveSpace has no
 * change callback and is only read when RichText changes, so it must be set before RichText to
 * take effect.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Navigation;
using Stream = System.IO.Stream;

namespace QuareFen.Wpf.Behaviors
{
    public class TextBlockBehavior
    {
        /// <summary>
        /// Only a change to a non-null value re-renders, so setting RichText back to null leaves
        /// the last parsed inlines in place.
        /// </summary>
        public static readonly DependencyProperty RichTextProperty = DependencyProperty.RegisterAttached("RichText", typeof(string), typeof(TextBlockBehavior), new PropertyMetadata(null, RichTextChanged));
        
        // this property supports parsing in format such as "<!\[CDATA\[(.+?)\]\]>"
        // which needs space retained in parsing
        public static readonly DependencyProperty RichTextPreserveSpaceProperty = DependencyProperty.RegisterAttached("RichTextPreserveSpace", typeof(bool), typeof(TextBlockBehavior));

        public static string GetRichText(TextBlock textBlock)
        {
            return (string)textBlock.GetValue(RichTextProperty);
        }

        public static void SetRichText(TextBlock textBlock, string value)
        {
            textBlock.SetValue(RichTextProperty, value);
        }
        
        public static bool GetRichTextPreserveSpace(TextBlock textBlock)
        {
            return (bool)textBlock.GetValue(RichTextPreserveSpaceProperty);
        }

        public static void SetRichTextPreserveSpace(TextBlock textBlock, bool value)
        {
            textBlock.SetValue(RichTextPreserveSpaceProperty, value);
        }
        
        private static void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // UseShellExecute lets the system's default handler open the URI; marking the event
            // handled stops further routing of the navigation request.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri) {UseShellExecute = true});
            e.Handled = true;
        }

        private static void InitHyperlink(Hyperlink link)
        {
            link.RequestNavigate += Hyperlink_RequestNavigate;
            // If the resource key is absent, the lookup yields null and the link keeps its default
            // style.
            link.Style = Application.Current.Resources["InlineHyperlinkStyle"] as Style;
        }

        private static void RichTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is TextBlock textBlock))
            {
                return;
            }

            var richText = (string) e.NewValue;
            
            if (richText != null)
            {
                AddRichText(textBlock, richText);
            }
        }
        
        private static string CreateXaml(TextBlock textBlock, string richText)
        {
            var xaml = GetRichTextPreserveSpace(textBlock)
                ? $"<Span xml:space=\"preserve\">{richText}</Span>"
                : $"<Span>{richText}</Span>";

            return xaml;
        }
        
        private static void AddRichText(TextBlock textBlock, string richText)
        {
            try
            {
                // Newlines are converted before wrapping, so the LineBreak tags become part of the
                // parsed markup.
                richText = ReplaceNewLineSymbol(richText);
                
                var xaml = CreateXaml(textBlock, richText);

                var context = new ParserContext();
                // Mapping the default namespace lets bare element names such as Span, Hyperlink
                // and LineBreak resolve without an xmlns declaration in the text.
                context.XmlnsDictionary.Add(string.Empty, "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
                var span = (Span) Parse(xaml, context);
                
                // Only direct children of the Span are found, so a Hyperlink nested inside Bold or
                // another Span gets no handler or style.
                span?.Inlines?.OfType<Hyperlink>()?.ToList()?.ForEach(InitHyperlink);

                if (span != null)
                {
                    // Old inlines are cleared only after a successful parse, so malformed markup
                    // keeps the previous content.
                    textBlock.Inlines.Clear();
                    textBlock.Inlines.Add(span);
                }
            }
            catch (Exception e)
            {
                // The logged text is the version after newline replacement.
                Logging.Log.WriteError(richText, e.ToString());
            }
        }

        private static string ReplaceNewLineSymbol(string richText)
        {
            // CRLF is replaced first, so "a\r\nb" becomes one LineBreak instead of leaving a stray
            // carriage return.
            return richText.Replace(Environment.NewLine, "<LineBreak />").Replace("\n", "<LineBreak />");
        }

        private static object Parse(string xaml, ParserContext context)
        {
            // Every & is escaped so raw ampersands in text or URLs parse; an existing entity such
            // as &lt; then displays literally.
            string wellFormedXaml = xaml.Replace("&", "&amp;");
            
            object result = null;
            using (Stream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(wellFormedXaml)))
            {
                result = XamlReader.Load(stream, context);
            }

            return result;
        }
    }

}
