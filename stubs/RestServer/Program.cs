/*
 * STAND-IN for the vendor's REST service, which can't be had here. A small HttpListener server on
 * 127.0.0.1 that answers the SDK's RestDataProvider from what it holds:
 *   tables (database/...)  one JSON array per table in <data>/database/...json, seeded from the seed
 *                          folder and written back on every change;
 *   files (public/...)     stored under <data>/public, folders listed as {"directoryContent": [...]};
 *   mail (mail/send)       each mail written as a text file into <data>/outbox.
 * Usage: mono RestServer.exe <port> <seedFolder> <dataFolder>
 * The seed is copied into the data folder where the data folder lacks a file, so a new data folder
 * starts fresh and a used one keeps its state; the seed itself is never changed.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RestServer
{
    internal static class Program
    {
        private const string BasePath = "/enableApi/";
        private const string LicenseRequestTable = "database/ET_Licenses/License_Request";

        private static string dataFolder;

        private static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: RestServer.exe <port> <seedFolder> <dataFolder>");
                return 2;
            }

            dataFolder = Path.GetFullPath(args[2]);
            CopyMissingFiles(Path.GetFullPath(args[1]), dataFolder);
            Directory.CreateDirectory(Path.Combine(dataFolder, "outbox"));

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + BasePath);
            listener.Start();
            Console.WriteLine("REST stand-in listening on http://127.0.0.1:" + args[0] + BasePath + ", data in " + dataFolder);

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Handle(context.Request, context.Response);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    Answer(context.Response, 500, "text/plain", Encoding.UTF8.GetBytes(ex.Message));
                }
            }
        }

        private static void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            if (!path.StartsWith(BasePath))
            {
                Answer(response, 404, "text/plain", new byte[0]);
                return;
            }
            path = path.Substring(BasePath.Length).Trim('/');
            Console.WriteLine(request.HttpMethod + " " + path + request.Url.Query);

            if (path.StartsWith("database/"))
                HandleTable(request, response, path);
            else if (path.StartsWith("public/"))
                HandleFile(request, response, path);
            else if (path == "mail/send" && request.HttpMethod == "POST")
                HandleMail(request, response);
            else
                Answer(response, 404, "text/plain", new byte[0]);
        }

        private static void HandleTable(HttpListenerRequest request, HttpListenerResponse response, string path)
        {
            // DELETE names the row by a last path segment: .../License_Request/<sequentialNumber>.
            if (request.HttpMethod == "DELETE" && path.StartsWith(LicenseRequestTable + "/"))
            {
                JArray requests = LoadTable(LicenseRequestTable);
                JToken row = requests.FirstOrDefault(x => Matches(x, "sequentialNumber", path.Substring(LicenseRequestTable.Length + 1)));
                if (row == null)
                {
                    Answer(response, 404, "text/plain", new byte[0]);
                    return;
                }
                row.Remove();
                SaveTable(LicenseRequestTable, requests);
                AnswerJson(response, "true");
                return;
            }

            JArray table = LoadTable(path);
            string keyName = request.QueryString["keyName"];
            string keyValue = request.QueryString["keyValue"];
            JToken match = keyName == null ? null : table.FirstOrDefault(x => Matches(x, keyName, keyValue));

            switch (request.HttpMethod)
            {
                case "GET":
                    AnswerJson(response, keyName == null ? table.ToString() : (match == null ? "null" : match.ToString()));
                    break;

                case "POST":
                    JObject newRow = JObject.Parse(ReadBody(request));
                    if (path == LicenseRequestTable && newRow["sequentialNumber"] == null)
                    {
                        int last = table.Select(x => (int?)ToInt(x["sequentialNumber"])).Max() ?? 0;
                        newRow["sequentialNumber"] = (last + 1).ToString();
                    }
                    table.Add(newRow);
                    SaveTable(path, table);
                    AnswerJson(response, "true");
                    break;

                case "PUT":
                    if (match == null)
                    {
                        Answer(response, 404, "text/plain", new byte[0]);
                        return;
                    }
                    foreach (JProperty field in JObject.Parse(ReadBody(request)).Properties())
                    {
                        match[field.Name] = field.Value;
                    }
                    SaveTable(path, table);
                    AnswerJson(response, "true");
                    break;

                default:
                    Answer(response, 405, "text/plain", new byte[0]);
                    break;
            }
        }

        /// <summary>
        /// A key value ending in '%' matches every value that starts with the rest.
        /// </summary>
        private static bool Matches(JToken row, string keyName, string keyValue)
        {
            JToken field = row[keyName];
            if (field == null || field.Type == JTokenType.Null || keyValue == null)
                return false;
            string value = field.ToString();
            return keyValue.EndsWith("%") ? value.StartsWith(keyValue.Substring(0, keyValue.Length - 1)) : value == keyValue;
        }

        private static int ToInt(JToken token)
        {
            int number;
            return token != null && int.TryParse(token.ToString(), out number) ? number : 0;
        }

        private static void HandleFile(HttpListenerRequest request, HttpListenerResponse response, string path)
        {
            string localPath = LocalPath(path);
            if (request.HttpMethod == "POST")
            {
                Directory.CreateDirectory(Path.GetDirectoryName(localPath));
                using (FileStream file = File.Create(localPath))
                {
                    request.InputStream.CopyTo(file);
                }
                AnswerJson(response, "true");
            }
            else if (request.HttpMethod != "GET")
            {
                Answer(response, 405, "text/plain", new byte[0]);
            }
            else if (File.Exists(localPath))
            {
                Answer(response, 200, "application/octet-stream", File.ReadAllBytes(localPath));
            }
            else if (Directory.Exists(localPath) || Path.GetExtension(path) == "")
            {
                // A folder lists every file below it by its path relative to the base address; a
                // folder that holds nothing yet gives an empty list.
                string[] files = Directory.Exists(localPath)
                    ? Directory.GetFiles(localPath, "*", SearchOption.AllDirectories).OrderBy(x => x)
                        .Select(x => x.Substring(dataFolder.Length + 1).Replace(Path.DirectorySeparatorChar, '/')).ToArray()
                    : new string[0];
                AnswerJson(response, JsonConvert.SerializeObject(new { directoryContent = files }));
            }
            else
            {
                Answer(response, 404, "text/plain", new byte[0]);
            }
        }

        /// <summary>
        /// Writes the recipients, subject and body of the mail into a new file of the outbox.
        /// </summary>
        private static void HandleMail(HttpListenerRequest request, HttpListenerResponse response)
        {
            JObject mail = JObject.Parse(ReadBody(request));
            string recipients = string.Join(", ", (mail["To"] ?? new JArray()).Select(x => (string)x["Address"]));
            string text = "To: " + recipients + "\nSubject: " + (string)mail["Subject"] + "\n\n" + (string)mail["Body"] + "\n";
            string outbox = Path.Combine(dataFolder, "outbox");
            string name = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + Directory.GetFiles(outbox).Length + ".txt";
            File.WriteAllText(Path.Combine(outbox, name), text);
            AnswerJson(response, "true");
        }

        private static JArray LoadTable(string path)
        {
            string file = LocalPath(path) + ".json";
            return File.Exists(file) ? JArray.Parse(File.ReadAllText(file)) : new JArray();
        }

        private static void SaveTable(string path, JArray table)
        {
            string file = LocalPath(path) + ".json";
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, table.ToString());
        }

        /// <summary>
        /// Maps a request path into the data folder; a path that would leave it is refused.
        /// </summary>
        private static string LocalPath(string path)
        {
            string full = Path.GetFullPath(Path.Combine(dataFolder, path));
            if (!full.StartsWith(dataFolder + Path.DirectorySeparatorChar))
                throw new InvalidOperationException("Path outside the data folder: " + path);
            return full;
        }

        private static string ReadBody(HttpListenerRequest request)
        {
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private static void AnswerJson(HttpListenerResponse response, string json)
        {
            Answer(response, 200, "application/json", Encoding.UTF8.GetBytes(json));
        }

        private static void Answer(HttpListenerResponse response, int status, string contentType, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.OutputStream.Close();
        }

        private static void CopyMissingFiles(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(target, file.Substring(source.Length + 1));
                if (!File.Exists(copy))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(copy));
                    File.Copy(file, copy);
                }
            }
        }
    }
}
