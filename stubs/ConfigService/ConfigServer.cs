// Stand-in for the producer's configuration service: a small SOAP server on this machine that
// answers the calls of ZendeLor.WebService.CurrentConfig. It offers the program version number
// and configuration version it is given, and the *.xml files of one folder.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml;

namespace ConfigService
{
	public class ConfigServer
	{
		private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
		private const string ServiceNs = "http://www.vendor.example/";
		private readonly HttpListener listener = new HttpListener();
		private readonly int version, configVersion;
		private readonly string folder;

		public ConfigServer(int port, int version, int configVersion, string folder)
		{
			listener.Prefixes.Add("http://localhost:" + port + "/");
			this.version = version;
			this.configVersion = configVersion;
			this.folder = folder;
		}

		/// <summary>Usage: ConfigService.exe port version configVersion folder</summary>
		public static void Main(string[] args)
		{
			var server = new ConfigServer(int.Parse(args[0]), int.Parse(args[1]), int.Parse(args[2]), args[3]);
			server.Start();
			Console.WriteLine("CurrentConfig: http://localhost:{0}/CurrentConfig.asmx, wersja {1}, pliki z {2}", args[0], args[1], args[3]);
			Thread.Sleep(Timeout.Infinite);
		}

		public void Start()
		{
			listener.Start();
			new Thread(() =>
			{
				while (listener.IsListening)
					try
					{
						Answer(listener.GetContext());
					}
					catch (HttpListenerException)
					{
					}
			}) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Close();
		}

		private void Answer(HttpListenerContext context)
		{
			var request = new XmlDocument();
			request.Load(context.Request.InputStream);
			var call = (XmlElement)request.GetElementsByTagName("Body", SoapNs)[0].SelectSingleNode("*");
			var response = new XmlDocument();
			XmlElement result;
			try
			{
				result = Result(call, response);
			}
			catch (Exception ex)
			{
				context.Response.StatusCode = 500;
				result = response.CreateElement("soap", "Fault", SoapNs);
				result.AppendChild(response.CreateElement("faultcode")).InnerText = "soap:Server";
				result.AppendChild(response.CreateElement("faultstring")).InnerText = ex.Message;
			}
			context.Response.ContentType = "text/xml; charset=utf-8";
			using (XmlWriter writer = XmlWriter.Create(context.Response.OutputStream))
			{
				writer.WriteStartElement("soap", "Envelope", SoapNs);
				writer.WriteStartElement("Body", SoapNs);
				result.WriteTo(writer);
				writer.WriteEndDocument();
			}
			context.Response.Close();
		}

		private XmlElement Result(XmlElement call, XmlDocument response)
		{
			XmlElement result = response.CreateElement(call.LocalName + "Response", ServiceNs);
			XmlNode value = result.AppendChild(response.CreateElement(call.LocalName + "Result", ServiceNs));
			if (call.LocalName == "GetCurrentConfigVersion")
			{
				value.InnerText = version.ToString();
				result.AppendChild(response.CreateElement("configVersion", ServiceNs)).InnerText = configVersion.ToString();
			}
			else if (call.LocalName == "GetConfigFiles")
				foreach (string file in Directory.GetFiles(folder, "*.xml").OrderBy(f => f))
					value.AppendChild(response.CreateElement("string", ServiceNs)).InnerText = Path.GetFileName(file);
			else if (call.LocalName == "GetConfigFile")
			{
				var file = new XmlDocument();
				file.Load(Path.Combine(folder, Path.GetFileName(call.InnerText)));
				value.AppendChild(response.ImportNode(file.DocumentElement, true));
			}
			else
				throw new InvalidOperationException("Nieznana metoda " + call.LocalName);
			return result;
		}
	}
}
