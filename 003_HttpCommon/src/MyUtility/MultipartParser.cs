/*
 * Splits a multipart request body into plain form fields and uploaded files using the
 * System.Net.Http multipart reader. Parse blocks on the async reads, then puts each part without a
 * file name into Contents as a name/value pair. Each part with a file name goes into Files with
 * its bytes copied to a MemoryStream. Field names and file names have one pair of surrounding
 * double quotes removed.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections.Generic;
using System.IO;

namespace HttpCommon.MyUtility
{
    public class MultipartParserData
    {
        public string FieldName { get; set; }
        public string FieldValue { get; set; }
        public string FileName { get; set; }
        public Stream FileData { get; set; }
    }

    public class MultipartParser
    {
        public MultipartParser()
        {
            Contents = new List<MultipartParserData>();
            Files = new List<MultipartParserData>();

        }

        /// <summary>
        /// Strips one pair of enclosing quotes, so "a.txt" in quotes becomes a.txt. A single quote
        /// character and null or whitespace tokens are returned unchanged.
        /// </summary>
        private string UnquoteToken(string token)
        {
            if (string.IsNullOrWhiteSpace(token))
            {
                return token;
            }

            if (token.StartsWith("\"", StringComparison.Ordinal) &&
                token.EndsWith("\"", StringComparison.Ordinal) &&
                token.Length > 1)
            {
                return token.Substring(1, token.Length - 2);
            }

            return token;
        }

        public List<MultipartParserData> Contents { get; private set; }
        public List<MultipartParserData> Files { get; private set; }

        public void Parse(Stream data, string contentType)
        {
            var content = new StreamContent(data);
            content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
            // Result blocks the calling thread until the whole body has been split into parts.
            var streamProvider = content.ReadAsMultipartAsync().Result;
            foreach (var con in streamProvider.Contents)
            {
                var contentDisposition = con.Headers.ContentDisposition;

                if (string.IsNullOrWhiteSpace(contentDisposition.FileName))
                {
                    var fieldName = UnquoteToken(contentDisposition.Name) ?? string.Empty;
                    var fieldValue = con.ReadAsStringAsync().Result;
                    Contents.Add(new MultipartParserData() { FieldName = fieldName, FieldValue = fieldValue });
                }
                else
                {
                    using (var fileContents = con.ReadAsStreamAsync().Result)
                    {
                        // The whole file is buffered in memory, so FileData stays readable after
                        // the part stream is disposed.
                        var fileBytes = new byte[fileContents.Length];
                        fileContents.Read(fileBytes, 0, fileBytes.Length);
                        var fileData = new MemoryStream(fileBytes);
                        Files.Add(new MultipartParserData()
                        {
                            FileName = UnquoteToken(contentDisposition.FileName),
                            FileData = fileData,
                            FieldName = UnquoteToken(contentDisposition.Name) ?? string.Empty
                        });
                    }
                }
            }
        }
    }
}
