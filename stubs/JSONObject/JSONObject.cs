// Stand-in for the JSONObject library (Defective Studios' JSON parser for Unity), as DataReader uses it; System.Text.Json does the parsing.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public List<JSONObject> list = new List<JSONObject>();
	List<string> keys = new List<string>();
	public string str;

	public JSONObject(string json)
	{
		using (JsonDocument doc = JsonDocument.Parse(json)) Read(doc.RootElement);
	}

	JSONObject(JsonElement e) { Read(e); }

	void Read(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				type = Type.OBJECT;
				foreach (JsonProperty p in e.EnumerateObject()) { keys.Add(p.Name); list.Add(new JSONObject(p.Value)); }
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				foreach (JsonElement c in e.EnumerateArray()) list.Add(new JSONObject(c));
				break;
			case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
			// A number or bool keeps only its type in this stub; the library also stores the
			// value.
			case JsonValueKind.Number: type = Type.NUMBER; break;
			case JsonValueKind.True: case JsonValueKind.False: type = Type.BOOL; break;
		}
	}

	public JSONObject this[string key]
	{
		get
		{
			if (type != Type.OBJECT) return null;
			int i = keys.IndexOf(key);
			return i < 0 ? null : list[i];
		}
	}
}
