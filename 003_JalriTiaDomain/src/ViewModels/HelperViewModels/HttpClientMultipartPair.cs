/*
 * Describes one part of a multipart form: its field name, its content, an optional file name and
 * an integer content-type id.
 */
#nullable disable
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.ViewModels.HelperViewModels
{
    public class HttpClientMultipartPair
    {
        public string FormName { get; set; }
        /// <summary>
        /// Typed as object, so the caller must cast it to the type it expects before use.
        /// </summary>
        public object FormContent { get; set; }
        public string FileName { get; set; }
        public int FormContentTypeId { get; set; }
    }
}
