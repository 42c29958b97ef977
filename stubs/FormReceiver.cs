// Stands in for the studio's bug report form (a Google Form's formResponse address, a server that can't be had here):
// a tiny HTTP listener on 127.0.0.1 that takes the form posts (application/x-www-form-urlencoded), keeps their fields
// and answers 200. A run starts one and points BUG_REPORT_FORM_URL (read by BugReporterHelper) at its url.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace FormStandIn
{
	public sealed class FormReceiver : IDisposable
	{
		readonly TcpListener m_listener;
		readonly List<Dictionary<string, string>> m_forms = new List<Dictionary<string, string>>();
		readonly CancellationTokenSource m_stop = new CancellationTokenSource();

		/// <summary>The form's address: http://127.0.0.1:PORT/formResponse</summary>
		public string url { get; }

		/// <summary>Raised (on the listener's thread) with the fields of each form received.</summary>
		public event Action<Dictionary<string, string>> received;

		/// <summary>Starts listening on 127.0.0.1, on the port given or a free one (0).</summary>
		public FormReceiver(int _port = 0)
		{
			m_listener = new TcpListener(IPAddress.Loopback, _port);
			m_listener.Start();
			url = $"http://127.0.0.1:{((IPEndPoint)m_listener.LocalEndpoint).Port}/formResponse";
			Task.Run(listen);
		}

		/// <summary>The forms received so far, oldest first.</summary>
		public List<Dictionary<string, string>> forms
		{
			get { lock (m_forms) return new List<Dictionary<string, string>>(m_forms); }
		}

		async Task listen()
		{
			while (!m_stop.IsCancellationRequested)
			{
				TcpClient client;
				try { client = await m_listener.AcceptTcpClientAsync(m_stop.Token); }
				catch (Exception) { return; }
				using (client) handle(client.GetStream());
			}
		}

		void handle(NetworkStream _stream)
		{
			var reader = new StreamReader(_stream, Encoding.ASCII);
			string request_line = reader.ReadLine() ?? "";
			int length = 0;
			for (string line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine())
				if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15).Trim());
			var body = new char[length];
			for (int read = 0; read < length;)
			{
				int n = reader.Read(body, read, length - read);
				if (n <= 0) break;
				read += n;
			}

			bool is_form = request_line.StartsWith("POST ") && request_line.Contains("/formResponse");
			if (is_form)
			{
				var fields = parse(new string(body));
				lock (m_forms) m_forms.Add(fields);
				received?.Invoke(fields);
			}
			var answer = Encoding.ASCII.GetBytes(is_form ? "HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nOK"
				: "HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
			_stream.Write(answer, 0, answer.Length);
		}

		static Dictionary<string, string> parse(string _body)
		{
			var fields = new Dictionary<string, string>();
			foreach (var pair in _body.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				fields[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
			return fields;
		}

		public void Dispose()
		{
			m_stop.Cancel();
			m_listener.Stop();
		}
	}
}
