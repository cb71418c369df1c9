/*
 * Checks the link data that DataReader loads: ids are unique, every link points to an existing
 * title, and each vignette's source indexes listLinks no further than its entry holds. The second
 * test boots a scene and checks that the pool copies ids, names and links into the spawned
 * vignette.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class DataTests
{
	[Fact]
	public void TheShippedMapLinksOnlyToItsTitlesAndCoversEveryLinkIndexTheVignettesUse()
	{
		Engine.Reset();
		DataReader.Init();
		var titles = DataReader.dataList.Select(d => d.name).ToList();
		// Equal counts mean no two entries share an id.
		Assert.Equal(titles.Count, DataReader.dataList.Select(d => d.id).Distinct().Count());
		Assert.All(DataReader.dataList.SelectMany(d => d.listLinks), l => Assert.Contains(l.dest, titles));

		// each vignette class's own code may index listLinks[n]: its entry holds at least n+1 links
		var root = new DirectoryInfo(System.AppContext.BaseDirectory);
		while (!Directory.Exists(Path.Combine(root.FullName, "001_Assets"))) root = root.Parent;
		// Climbing from the test binaries finds the folder holding 001_Assets; if none exists,
		// Parent becomes null and the loop throws.
		foreach (var file in Directory.GetFiles(Path.Combine(root.FullName, "001_Assets", "src"), "*.cs", SearchOption.AllDirectories))
		{
			var code = File.ReadAllText(file);
			// Only the first class deriving from ObjectBase in a file counts as that file's
			// vignette.
			var vignette = Regex.Match(code, @"class (\w+)\s*:\s*ObjectBase");
			var used = Regex.Matches(code, @"listLinks\s*\[\s*(\d+)\s*\]").Select(m => int.Parse(m.Groups[1].Value)).ToList();
			if (!vignette.Success || used.Count == 0) continue;
			// Single throws when no entry, or more than one, matches the class name (case
			// ignored).
			var data = DataReader.dataList.Single(d => string.Equals(d.name, vignette.Groups[1].Value, System.StringComparison.OrdinalIgnoreCase));
			// Example: code that uses listLinks[3] needs at least 4 links in its entry.
			Assert.True(data.listLinks.Count > used.Max(), data.name + " uses listLinks[" + used.Max() + "]");
		}
	}

	[Fact]
	public void PoolBuildsTheIdsNamesAndEachVignettesLinksFromTheMap()
	{
		var r = Scene.Boot("Alarmclock: Alarmclock\ndigits: MeshRenderer");
		var clock = r.pool.listObjects[r.getID["Alarmclock"]];
		Assert.Equal("Alarmclock", r.getName[clock.id]);
		Assert.Equal(r.pool.listData[clock.id].listLinks.Count, clock.listLinks.Count);
		var link = clock.listLinks[0];
		// A link's destination name is turned into an id through getID, and the link object is
		// parented to the clock.
		Assert.Equal(r.getID[r.pool.listData[clock.id].listLinks[0].dest], link.objectDestination);
		Assert.Same(clock.transform, link.transform.parent);
	}
}
