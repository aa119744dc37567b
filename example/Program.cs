// Does the engine's part: the scene object CDNConfig with LoadCDNConfigJSON, run from the first argument.
using System;
using UnityEngine;

LoadCDNConfigJSON cdn = new GameObject("CDNConfig").AddComponent<LoadCDNConfigJSON>();
cdn.cdnURL = args[0];
cdn.StartCoroutine("Start");
CDNConfig config = LoadCDNConfigJSON.Instance.GetData();
if (config == null) {
	Console.WriteLine("Nothing was loaded.");
	return 1;
}
foreach (var field in typeof(CDNConfig).GetFields()) {
	Console.WriteLine(field.Name + ": " + field.GetValue(config));
}
return 0;
