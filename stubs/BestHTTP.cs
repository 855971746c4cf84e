// Working replacement for the BestHTTP client: real requests through HttpClient, answered before Send returns.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using UnityEngine;

namespace BestHTTP {

public enum HTTPMethods { Get, Post }

public delegate void OnRequestFinishedDelegate (HTTPRequest originalRequest, HTTPResponse response);

public class HTTPRequest {
	static readonly HttpClient client = new HttpClient ();
	Uri uri;
	HTTPMethods method;
	OnRequestFinishedDelegate callback;
	List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>> ();

	public HTTPRequest (Uri uri, OnRequestFinishedDelegate callback) : this (uri, HTTPMethods.Get, callback) {
	}

	public HTTPRequest (Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback) {
		this.uri = uri;
		this.method = method;
		this.callback = callback;
	}

	public void AddField (string fieldName, string value) {
		fields.Add (new KeyValuePair<string, string> (fieldName, value));
	}

	public HTTPRequest Send () {
		HTTPResponse response = null;
		try {
			var message = new HttpRequestMessage (method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, uri);
			if (fields.Count > 0)
				message.Content = new FormUrlEncodedContent (fields);
			// Any status, 404 too, gives a response; only a failed send leaves it null, as
			// BestHTTP does.
			response = new HTTPResponse { Data = client.Send (message).Content.ReadAsByteArrayAsync ().Result };
		} catch (Exception e) {
			Console.WriteLine ("HTTPRequest to " + uri + " failed: " + e.Message);
		}
		try {
			callback (this, response);
		} catch (Exception e) {
			Console.WriteLine (e);
		}
		return this;
	}
}

public class HTTPResponse {
	public byte[] Data;

	public string DataAsText => Encoding.UTF8.GetString (Data);

	public Texture2D DataAsTexture2D {
		get {
			var texture = new Texture2D (0, 0);
			texture.LoadImage (Data);
			return texture;
		}
	}
}

}
