/*
 * Posts rank entries to an HTTP rank service and fetches its top ranking, using BestHTTP form
 * posts. Info and ServerData mirror the JSON reply, and LitJson maps fields by property name, so
 * these lowercase names must match the server's keys. The fetched ranking is kept in serverdata
 * and broadcast as a "RankData" global event.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using UnityEngine;

public class Info {
    public string id { get; set; }

    public string name { get; set; }

    public int layer { get; set; }

    public string time { get; set; }
}

public class ServerData {
    public bool success { get; set; }
    public string message { get; set; }

    public List<Info> data { get; set; }
}

public class NestManager: Singleton<NestManager> {
    public ServerData serverdata;
    // Start is called before the first frame update
    void Start() { }

    public void updateRankData(Info _info) {
        var req = new HTTPRequest(
            new Uri("http://rank.example:8033/user/insertRank"),
            HTTPMethods.Post,
            OnRequestFinished
        );
        req.AddField("id", _info.id);
        req.AddField("name", _info.name);
        // Form fields are text, so the integer layer is converted before sending.
        req.AddField("layer", StringTool.toString(_info.layer));
        req.AddField("time", _info.time);
        req.Send();
    }

    public void requestRankData() {
        var req = new HTTPRequest(
            new Uri("http://rank.example:8033/user/getTopData"),
            HTTPMethods.Post,
            OnRequestTopDataFinished
        );
        req.Send();
    }

    private void OnRequestFinished(HTTPRequest req, HTTPResponse resp) {
    }

    private void OnRequestTopDataFinished(HTTPRequest req, HTTPResponse resp) {
        // With no response there is nothing to parse, so serverdata and listeners are left
        // unchanged.
        if (resp == null) return;
        Debug.Log("Request Finished! Text received: " + resp.DataAsText);
        serverdata = LitJson.JsonMapper.ToObject<ServerData>(resp.DataAsText);
        // Listeners receive the same object that is cached in serverdata.
        vp_GlobalEvent<ServerData>.Send("RankData", serverdata);
        for (int i = 0; i < serverdata.data.Count; i++) {
            debug.log(serverdata.data[i].name);
        }
    }

    // Update is called once per frame
    private void Update() { }
}
