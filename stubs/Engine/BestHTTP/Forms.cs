// Stand-in for BestHTTP.Forms: the fields of a request's form. Sent url-encoded (HTTPUrlEncodedForm), or as
// multipart/form-data (HTTPMultiPartForm).
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;

namespace BestHTTP.Forms {
	public class HTTPFieldData {
		public string Name { get; set; }
		public string Text { get; set; }
		public byte[] Binary { get; set; }
		public string FileName { get; set; }
		public string MimeType { get; set; }
	}

	public class HTTPFormBase {
		public List<HTTPFieldData> Fields { get; set; } = new List<HTTPFieldData>();
		public bool HasBinary { get; protected set; }

		public void AddField(string fieldName, string value) {
			Fields.Add(new HTTPFieldData { Name = fieldName, Text = value });
		}

		public void AddBinaryData(string fieldName, byte[] content, string fileName, string mimeType) {
			Fields.Add(new HTTPFieldData { Name = fieldName, Binary = content, FileName = fileName, MimeType = mimeType ?? "application/octet-stream" });
			HasBinary = true;
		}

		public void CopyFrom(HTTPFormBase fields) {
			Fields = new List<HTTPFieldData>(fields.Fields);
			HasBinary = fields.HasBinary;
		}

		// Url-encoded; binary data is sent only by a multipart form.
		internal virtual HttpContent ToContent() {
			return new FormUrlEncodedContent(Fields.Where(f => f.Binary == null).Select(f => new KeyValuePair<string, string>(f.Name, f.Text ?? string.Empty)));
		}
	}

	public class HTTPUrlEncodedForm : HTTPFormBase {
	}

	public class HTTPMultiPartForm : HTTPFormBase {
		internal override HttpContent ToContent() {
			var content = new MultipartFormDataContent();
			foreach (HTTPFieldData field in Fields) {
				if (field.Binary == null) {
					content.Add(new StringContent(field.Text ?? string.Empty), field.Name);
					continue;
				}
				var part = new ByteArrayContent(field.Binary);
				part.Headers.ContentType = MediaTypeHeaderValue.Parse(field.MimeType);
				if (string.IsNullOrEmpty(field.FileName)) content.Add(part, field.Name);
				else content.Add(part, field.Name, field.FileName);
			}
			return content;
		}
	}
}
