/*
 * Turns a notice's text into a read-only RichTextBox in which every web address is a link that
 * opens in the default browser. It lives in the launcher's own namespace, apart from the adaptors'
 * UrlHelper that builds server addresses.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Velrifen.TeacherSimple.Launcher
{
    public class UrlHelper
    {
        private static readonly Regex urlRegex = new Regex(@"(https?|ftp)://[^\s]+", RegexOptions.IgnoreCase);

        public RichTextBox GetRichTextBox(string text)
        {
            var paragraph = new Paragraph();
            text = text ?? string.Empty;
            int start = 0;
            foreach (Match match in urlRegex.Matches(text))
            {
                if (match.Index > start)
                {
                    paragraph.Inlines.Add(new Run(text.Substring(start, match.Index - start)));
                }
                var link = new Hyperlink(new Run(match.Value));
                Uri uri;
                if (Uri.TryCreate(match.Value, UriKind.Absolute, out uri))
                {
                    link.NavigateUri = uri;
                    link.RequestNavigate += (s, e) =>
                    {
                        try
                        {
                            Process.Start(e.Uri.AbsoluteUri);
                        }
                        catch
                        {
                        }
                        e.Handled = true;
                    };
                }
                paragraph.Inlines.Add(link);
                start = match.Index + match.Length;
            }
            if (start < text.Length)
            {
                paragraph.Inlines.Add(new Run(text.Substring(start)));
            }
            var richTextBox = new RichTextBox(new FlowDocument(paragraph));
            richTextBox.IsReadOnly = true;
            richTextBox.IsDocumentEnabled = true;
            return richTextBox;
        }
    }
}
