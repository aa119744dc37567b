/*
 * Tests LoadCDNConfigJSON against a local HTTP server that one static initializer starts for the
 * whole class. Each test gets a fresh scene object named CDNConfig, which Dispose destroys. Load
 * points the component at a file under the server root and runs its Start coroutine, which the
 * stub engine drives to completion before returning. Only HKConfig.json, copied beside the test
 * binaries, is served; any other path gets a 404, which gives the failure case.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class LoadCDNConfigJSONTests : IDisposable {
	static readonly string root = Serve();
	readonly GameObject go = new GameObject("CDNConfig");

	static string Serve() {
		// Binding port 0 lets the OS pick a free port; the probe is stopped so that HttpListener
		// can take that same port.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		string prefix = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
		HttpListener server = new HttpListener();
		server.Prefixes.Add(prefix);
		server.Start();
		Task.Run(() => {
			while (true) {
				HttpListenerContext context = server.GetContext();
				if (context.Request.Url.AbsolutePath == "/HKConfig.json") {
					context.Response.Close(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "HKConfig.json")), false);
				} else {
					context.Response.StatusCode = 404;
					context.Response.Close();
				}
			}
		});
		return prefix;
	}

	LoadCDNConfigJSON Load(LoadCDNConfigJSON cdn, string file) {
		cdn.cdnURL = root + file;
		cdn.StartCoroutine("Start");
		return cdn;
	}

	public void Dispose() {
		GameObject.Destroy(go);
	}

	[Fact]
	public void StartLoadsTheConfig() {
		LoadCDNConfigJSON cdn = go.AddComponent<LoadCDNConfigJSON>();
		Assert.Null(cdn.GetData());
		Load(cdn, "HKConfig.json");
		Assert.True(cdn.IsLoaded);
		Assert.Equal("127.0.0.1", cdn.GetData().service_server_ip);
		Assert.Equal(9000, cdn.GetData().service_server_port);
		Assert.Equal(9001, cdn.GetData().qa_server_port);
	}

	[Fact]
	public void FailedDownloadIsReported() {
		StringWriter log = new StringWriter();
		// Debug.Log in the engine stub writes to Console, so redirecting Console captures the
		// component's log.
		Console.SetOut(log);
		LoadCDNConfigJSON cdn = Load(go.AddComponent<LoadCDNConfigJSON>(), "missing.json");
		Assert.True(cdn.IsDownLoadError);
		Assert.Null(cdn.GetData());
		Assert.StartsWith("ERROR: ", log.ToString());
	}

	[Fact]
	public void InstanceKeepsTheSceneComponentUntilDestroyed() {
		LoadCDNConfigJSON cdn = Load(go.AddComponent<LoadCDNConfigJSON>(), "HKConfig.json");
		Load(cdn, "missing.json");	// a failed retry: both flags set
		Assert.Same(cdn, LoadCDNConfigJSON.Instance);
		// A second component added to and destroyed from another CDNConfig object must leave the
		// first one as Instance and keep its loaded state.
		GameObject copy = new GameObject("CDNConfig");	// a second scene copy
		copy.AddComponent<LoadCDNConfigJSON>();
		GameObject.Destroy(copy);
		Assert.True(cdn.IsLoaded);
		GameObject.Destroy(go);
		Assert.False(cdn.IsLoaded);
		Assert.False(cdn.IsDownLoadError);
		Assert.Null(cdn.GetData());
		GameObject next = new GameObject("CDNConfig");
		Assert.Same(next.AddComponent<LoadCDNConfigJSON>(), LoadCDNConfigJSON.Instance);
		GameObject.Destroy(next);
	}
}
