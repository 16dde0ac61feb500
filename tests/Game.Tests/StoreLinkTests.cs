/*
 * Tests the store link. With no resource address it opens its fixed address. With one, it
 * downloads text from a local HttpListener and opens that text as the address, keeping its default
 * when the download fails or the text is not a web address. Opened addresses are collected in
 * Application.openedURLs.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class StoreLinkTests : ServiceTest {
	// A page server on 127.0.0.1: "/store.txt" holds an address as a text file does, "/note.txt" other text, the rest is missing.
	static HttpListener Serve(out string root) {
		// Binding a TcpListener to port 0 lets the system choose a free port, which is released
		// again for the HttpListener to take.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		var server = new HttpListener();
		server.Prefixes.Add(root);
		server.Start();
		// Answers each request on a background task until the listener is closed by the test's
		// using block.
		Task.Run(() => {
			while (server.IsListening) {
				try {
					var context = server.GetContext();
					string path = context.Request.Url.AbsolutePath;
					string body = path == "/store.txt" ? "https://store.example/eye-will-survive\n" : path == "/note.txt" ? "see our page" : null;
					if (body == null) context.Response.StatusCode = 404;
					else context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
					context.Response.Close();
				} catch (Exception) { }
			}
		});
		return server;
	}

	// Loads the first scene with the store link reading its address from the page, and waits for the download's log.
	static BuyPageLinking LoadFrom(string url, string log) {
		Boot();
		var link = Bridge<BuyPageLinking>();
		link.IsLoadingUrlFromResource = true;
		link.ResourceUrl = url;
		// The download runs in real time, so the loop steps the engine and sleeps 10 ms until a
		// log starting with the expected text appears, giving up after 500 passes, about 5 s. One
		// more step then applies the result before the link is used.
		for (int i = 0; i < 500 && !Engine.Logs.Any(l => l.Message.StartsWith(log)); i++) {
			Engine.Step();
			Thread.Sleep(10);
		}
		Engine.Step();
		link.GoToBuyPage();
		return link;
	}

	[Fact]
	public void OpensTheFixedStoreAddress() {
		Boot();
		Engine.Step();
		Bridge<BuyPageLinking>().GoToBuyPage();
		Assert.Equal("http://store.example/eye", Application.openedURLs.Single());
	}

	[Fact]
	public void OpensTheAddressDownloadedFromTheResourceUrl() {
		using (var server = Serve(out string root)) {
			LoadFrom(root + "store.txt", "Loaded text");
			Assert.Equal("https://store.example/eye-will-survive", Application.openedURLs.Single());
		}
	}

	[Theory]
	[InlineData("missing.txt", "404 Not Found")]
	[InlineData("note.txt", "Loaded text is not a web address")]
	public void AFailedOrNonWebDownloadKeepsTheDefaultAddress(string page, string error) {
		using (var server = Serve(out string root)) {
			var link = LoadFrom(root + page, error);
			Logged(LogType.Error, error);
			Assert.Equal(link.DefaultUrl, Application.openedURLs.Single());
		}
	}
}
