/*
 * Wraps HttpWebRequest for simple downloads. Both public methods go through GetResponseAsync and
 * treat any non-200 response as failure, returning null. File downloads copy the body into a
 * caller's stream with two alternating buffers, report percentages, and return a file name taken
 * from Content-Disposition.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Cache;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Cactus {

	public class WebClient {
		readonly string userAgent;

		public WebClient() : this(String.Empty) {}
		
		public WebClient(string userAgent) {
			this.userAgent = userAgent;
		}

		public async Task<string> DownloadStringAsync(Uri address) {
			using(var response = await GetResponseAsync(address).ConfigureAwait(false))
				if(response != null && response.StatusCode == HttpStatusCode.OK)
					using(var stream = response.GetResponseStream())
						if(stream != null) {
							var encodingName = response.CharacterSet;
							// When the response names no charset, the HTTP/1.1 default of
							// ISO-8859-1 is used.
							if(String.IsNullOrWhiteSpace(encodingName))
								encodingName = "ISO-8859-1";
							var encoding = Encoding.GetEncoding(encodingName);
							using(var sr = new StreamReader(stream, encoding, false))
								return await sr.ReadToEndAsync().ConfigureAwait(false);
						}
			return null;
		}

		async Task<HttpWebResponse> GetResponseAsync(Uri address) {
			var request = (HttpWebRequest)WebRequest.Create(address);
			// Redirects are not followed, so a 3xx response comes back non-OK and the callers
			// return null.
			request.AllowAutoRedirect = false;
			request.Accept = "text/html";
			request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			request.KeepAlive = false;
			request.CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
			request.UserAgent = userAgent;

			try {
				return (HttpWebResponse)await request.GetResponseAsync().ConfigureAwait(false);
			} catch(WebException e) {
				// Network failures are rethrown. HTTP error statuses such as 404 return their
				// response instead, so callers decide by StatusCode.
				if(e.Response == null || e.Status != WebExceptionStatus.ProtocolError)
					throw;
				return (HttpWebResponse)e.Response;
			}
		}

		public async Task<string> DownloadFileAsync(Uri address, Stream destinationStream, long length, IProgress<int> progressPercent, CancellationToken ct) {
			using(var response = await GetResponseAsync(address).ConfigureAwait(false)) {
				if(response == null || response.StatusCode != HttpStatusCode.OK)
					return default(string);
				const int blockSize = 4096;
				byte[] buffer = new byte[blockSize], buffer2 = new byte[blockSize];
				// ContentLength is -1 when the header is absent, and the caller's length is then
				// used for percentages.
				long progress = 0, responseLength = response.ContentLength == -1
					? length
					: response.ContentLength;
				int lastPercent = 0;
				Task task = null;
				var stream = response.GetResponseStream();
				if(stream == null)
					return default(string);
				try {
					int readed;
					do {
						readed = await stream.ReadAsync(buffer, 0, buffer.Length, ct).ConfigureAwait(false);
						// The percentage counts bytes written before this read. For 16384 bytes
						// read in 4096-byte blocks, the values are 25, 50 and 75, then 100 on the
						// final zero-length read, since the initial 0 is never reported.
						var percent = (int)(progress * 100 / responseLength);
						if(lastPercent != percent) {
							lastPercent = percent;
							progressPercent.Report(lastPercent);
						}
						// Each read overlaps the previous write. That write is awaited before the
						// buffers swap, so a buffer is never refilled while it is still being
						// written.
						if(task != null)
							await task.ConfigureAwait(false);
						if(readed > 0) {
							var tempBuffer = buffer2;
							buffer2 = buffer;
							buffer = tempBuffer;
							task = destinationStream.WriteAsync(buffer2, 0, readed, ct);
							progress += readed;
						}
					} while(readed > 0);
					return GetFileNameFromResponse(response);
				} catch(OperationCanceledException) {
					throw;
				} catch(Exception) {}
				return default(string);
			}
		}

		static string GetFileNameFromResponse(HttpWebResponse response) {
			var contentDisposition = response.Headers["Content-Disposition"];
			if(String.IsNullOrWhiteSpace(contentDisposition))
				return String.Empty;
			// The first "filename" parameter is lowercased, so `attachment; Filename="Setup.exe"`
			// yields "setup.exe". A value containing '=' splits into more than two parts and gives
			// an empty name.
			var filename = contentDisposition.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(part => part.Trim().ToLowerInvariant())
				.FirstOrDefault(part => part.StartsWith("filename", StringComparison.InvariantCultureIgnoreCase));
			if(filename == null)
				return String.Empty;
			var values = filename.Split(new[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
			return values.Length == 2 ? ToBareFileName(values[1]) : String.Empty;
		}

		static string ToBareFileName(string value) {
			var name = value.Trim().Trim('"').Trim();
			// Only the text after the last \, / or : is kept. A result of ".", ".." or one with
			// invalid file-name characters becomes empty.
			name = name.Substring(name.LastIndexOfAny(new[] { '\\', '/', ':' }) + 1).Trim();
			if(name == "." || name == ".." || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
				return String.Empty;
			return name;
		}
	}

}
