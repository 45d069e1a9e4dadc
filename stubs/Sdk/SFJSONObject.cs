// Stand-in for the YiJie (易接) channel SDK's Unity classes SFJSONObject and SFOnlineUser (global namespace),
// written from src/YiSDK.cs. SFJSONObject is a JSON object over System.Text.Json: get gives a string for a
// text, number or true/false value, an SFJSONObject for a nested object (changes to it show in this one),
// and null for a missing key; ToString gives the JSON text.
using System;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public class SFJSONObject
{
	static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	readonly JsonObject m_Object;

	public SFJSONObject()
	{
		m_Object = new JsonObject();
	}

	/// <summary>Reads a JSON object; text that is not one gives an empty object and a logged error.</summary>
	public SFJSONObject(string json)
	{
		try
		{
			m_Object = JsonNode.Parse(json ?? "") as JsonObject;
		}
		catch (JsonException e)
		{
			Debug.LogError("SFJSONObject: not JSON: " + e.Message);
		}
		if (m_Object == null) m_Object = new JsonObject();
	}

	SFJSONObject(JsonObject node)
	{
		m_Object = node;
	}

	public void put(string key, string value)
	{
		m_Object[key] = value;
	}

	public object get(string key)
	{
		JsonNode node;
		if (!m_Object.TryGetPropertyValue(key, out node) || node == null) return null;
		JsonObject obj = node as JsonObject;
		if (obj != null) return new SFJSONObject(obj);
		JsonValue value = node as JsonValue;
		string text;
		if (value != null && value.TryGetValue(out text)) return text;
		return node.ToJsonString(s_Options);
	}

	public override string ToString()
	{
		return m_Object.ToJsonString(s_Options);
	}
}

/// <summary>The logged-in channel user.</summary>
public class SFOnlineUser
{
	readonly long m_Id;
	readonly string m_ChannelId;
	readonly string m_ChannelUserId;
	readonly string m_UserName;
	readonly string m_Token;
	readonly string m_ProductCode;

	public SFOnlineUser(long id, string channelId, string channelUserId, string userName, string token, string productCode)
	{
		m_Id = id;
		m_ChannelId = channelId;
		m_ChannelUserId = channelUserId;
		m_UserName = userName;
		m_Token = token;
		m_ProductCode = productCode;
	}

	public long getId() { return m_Id; }
	public string getChannelId() { return m_ChannelId; }
	public string getChannelUserId() { return m_ChannelUserId; }
	public string getUserName() { return m_UserName; }
	public string getToken() { return m_Token; }
	public string getProductCode() { return m_ProductCode; }
}
