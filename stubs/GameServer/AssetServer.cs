// Stand-in for the game's asset server: HTTP on 127.0.0.1 at the port of the config's
// ASSET_BUNDLE_URL, started with the stand-in game server. It answers the config's bundles with
// blank placeholder bundles (see the stand-in AssetBundle) and the full patch's pieces
// (FULL_PATCH_URL_PREFIX_0, _1, ...) with zips of them. Not the real server.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Ionic.Zip;

namespace GameServer
{
	/// <summary>
	/// Serves the config's asset bundles and its full patch.
	/// </summary>
	public class AssetServer
	{
		private HttpListener listener;

		/// <summary>
		/// A bundle's placeholder: the clip that AnimationAsset reads, named after the animation
		/// ("male_idle_animation" holds "idle").
		/// </summary>
		public static string Bundle(string name)
		{
			return "AnimationsHolder " + name.Substring(name.IndexOf('_') + 1).Replace("_animation", "");
		}

		public void Start()
		{
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + new Uri(Handlers.ConfigParam("ASSET_BUNDLE_URL")).Port + "/");
			listener.Start();
			Thread thread = new Thread(Serve);
			thread.IsBackground = true;
			thread.Start();
		}

		public void Stop()
		{
			listener.Close();
		}

		private void Serve()
		{
			try
			{
				while (true)
				{
					HttpListenerContext context = listener.GetContext();
					byte[] body = Answer(context.Request.Url.AbsolutePath);
					context.Response.StatusCode = body == null ? 404 : 200;
					if (body != null)
					{
						context.Response.OutputStream.Write(body, 0, body.Length);
					}
					context.Response.Close();
				}
			}
			catch (HttpListenerException)
			{
				// the listener was stopped
			}
			catch (ObjectDisposedException)
			{
			}
		}

		/// <summary>
		/// A bundle of the config at its version, or a piece of the full patch: a zip of every
		/// FULL_PATCH_FILE_COUNT-th bundle at its path in the cache; null for anything else.
		/// </summary>
		private static byte[] Answer(string path)
		{
			XElement[] bundles = Handlers.ResourceXml("Config/dev_config").Element("asset_bundle_versions").Elements("asset_bundle").ToArray();
			string bundlePath = new Uri(Handlers.ConfigParam("ASSET_BUNDLE_URL")).AbsolutePath;
			XElement asked = bundles.FirstOrDefault(b => path == bundlePath + BundleFile(b));
			if (asked != null)
			{
				return Encoding.UTF8.GetBytes(Bundle((string) asked.Attribute("name")));
			}
			string patch = new Uri(Handlers.ConfigParam("FULL_PATCH_URL_PREFIX")).AbsolutePath + "_";
			int pieces = int.Parse(Handlers.ConfigParam("FULL_PATCH_FILE_COUNT")), piece;
			if (!path.StartsWith(patch) || !int.TryParse(path.Substring(patch.Length), out piece) || piece < 0 || piece >= pieces)
			{
				return null;
			}
			XElement[] inPiece = bundles.Where((b, i) => i % pieces == piece).ToArray();
			using (ZipFile zip = new ZipFile())
			{
				// The folders first: the game extracts each file into a folder an earlier entry made.
				foreach (string folder in inPiece.Select(b => "assetbundles/" + Path.GetDirectoryName(BundleFile(b))).Distinct())
				{
					zip.AddDirectoryByName(folder);
				}
				foreach (XElement bundle in inPiece)
				{
					zip.AddEntry("assetbundles/" + BundleFile(bundle), Bundle((string) bundle.Attribute("name")));
				}
				MemoryStream stream = new MemoryStream();
				zip.Save(stream);
				return stream.ToArray();
			}
		}

		/// <summary>
		/// A bundle's file under ASSET_BUNDLE_URL and the cache's assetbundles folder: an
		/// animation's in animations/, as GameAssetsUpdateTask names it.
		/// </summary>
		private static string BundleFile(XElement bundle)
		{
			string name = (string) bundle.Attribute("name");
			return (name.Contains("animation") ? "animations/" : "") + name + "_" + (string) bundle.Attribute("version") + ".assetbundle";
		}
	}
}
