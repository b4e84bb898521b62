/*
 * Sample builds a database holding a string, int, float and bool plus a value two sub-databases
 * deep, and AssertSample checks all of them, so any form that round-trips it keeps every type and
 * the nesting. The text and JSON forms are each loaded into a new Database. Graph builds a path
 * graph, saves it to its serialized form and loads a second component from that, so the searches
 * run on loaded data. Most tests here use plain objects with no boot; the path test resets the
 * engine first because it creates GameObjects.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Xunit;

// The game's data core: its database text and JSON forms, path finding and promotion keys.
public class DataTests
{
    static Database Sample()
    {
        Database db = new Database();
        // The embedded quotes test escaping in both the text and JSON forms.
        db.SetStringValue("name", "Reef \"One\"");
        db.SetIntValue("shells", 250);
        db.SetFloatValue("speed", 1.5f);
        db.SetBoolValue("done", true);
        Database level = db.CreateSubDB("island1").CreateSubDB("level2");
        level.SetIntValue("numbereggs", 7);
        return db;
    }

    static void AssertSample(Database db)
    {
        Assert.Equal("Reef \"One\"", db.GetStringValue("name"));
        Assert.Equal(250, db.GetIntValue("shells"));
        Assert.Equal(1.5f, db.GetFloatValue("speed"));
        Assert.True(db.GetBoolValue("done"));
        Assert.Equal(7, db.GetSubDB("island1").GetSubDB("level2").GetIntValue("numbereggs"));
    }

    [Fact]
    public void DatabaseTextAndJsonRoundTrip()
    {
        Database text = new Database();
        text.LoadDatabase(Sample().ToString());
        AssertSample(text);

        Database json = new Database();
        json.LoadJSONDatabase(Sample().ToJSONString(false));
        AssertSample(json);
    }

    [Fact]
    public void BrokenDatabaseTextKeepsWhatWasReadBeforeTheError()
    {
        Database db = new Database();
        // The second value is an unclosed string: loading fails, yet the "a" read before it is
        // kept; null text also gives false.
        Assert.False(DatabaseLoader.LoadDatabase(db, "a = 1\nb = \"open"));
        Assert.Equal(1, db.GetIntValue("a"));
        Assert.False(DatabaseLoader.LoadDatabase(new Database(), null));
    }

    static PathFinding Graph(params int[][] connections)
    {
        PathFinding path = new GameObject("path").AddComponent<PathFinding>();
        path.nodeList = new PathFinding.Node[connections.Length];
        for (int i = 0; i < connections.Length; i++)
        {
            // Node i sits at x = 10 * i, so every hop between neighbours in the list is 10 long.
            path.nodeList[i] = new PathFinding.Node { Pos = new Vector3(i * 10, 0, 0), Connections = connections[i] };
        }
        // Saved to the serialized form and loaded back, as the scene data is.
        path.SaveNodeList();
        PathFinding loaded = new GameObject("loaded").AddComponent<PathFinding>();
        loaded.serializeData = path.serializeData;
        loaded.LoadNodeList();
        return loaded;
    }

    [Fact]
    public void PathFindingFindsTheLightestRouteAndFailsWithoutOne()
    {
        Engine.Reset();
        // 0 -> 1 -> 3 and 0 -> 2 -> 3; node 4 is unreachable.
        PathFinding path = Graph(new[] { 1, 2 }, new[] { 3 }, new[] { 3 }, new int[0], new int[0]);
        // Both routes are 30 long, 0 to 10 to 30 via node 1 and 0 to 20 to 30 via node 2, so only
        // the weight of 5 on node 1 makes the search choose node 2.
        path.nodeList[1].Weight = 5;

        PathFinding.SearchResult found = new PathFinding.PathState(0, 3, path).GetSearchResult();
        Assert.True(found.IsValidSearch);
        // FinalNodeList may be longer than the route, so only its first FinalCount entries are
        // compared.
        Assert.Equal(new[] { 0, 2, 3 }, found.FinalNodeList[..found.FinalCount]);
        Assert.Equal(30f, found.GetPath().Distance, 3);

        // No node connects to node 4, so the search to it must fail.
        Assert.False(new PathFinding.PathState(0, 4, path).GetSearchResult().IsValidSearch);
    }

    [Fact]
    public void PromotionCodeThatWasNotIssuedIsRefused()
    {
        Assert.Equal(KeyBuilder.ValidateResult.Invalid, KeyBuilder.IsKeyValid("unlock", "AAAA-BBBB-CCCC-DDDD"));
        Assert.Equal(KeyBuilder.ValidateResult.Invalid, KeyBuilder.IsKeyValid("unlock", ""));
        // Reef items without a store key have an empty product ID: a full-length code must not hang on them.
        Assert.Equal(KeyBuilder.ValidateResult.Invalid, KeyBuilder.IsKeyValid("", "AAAA-BBBB-CCCC-DDDD"));
    }

    [Fact]
    public void SerializeDataReadsBackInWriteOrder()
    {
        SerializeData d = new SerializeData();
        d.SetString("BoxCrab");
        d.SetInt(3);
        d.SetFloat(0.25f);
        d.SetBool(true);
        d.SetVector3(new Vector3(1, 2, 3));
        // The getters take no key, so values come back in exactly the order they were set.
        SerializeData r = new SerializeData(d.ToString());
        Assert.Equal(5, r.GetNumItems());
        Assert.Equal("BoxCrab", r.GetString());
        Assert.Equal(3, r.GetInt());
        Assert.Equal(0.25f, r.GetFloat());
        Assert.True(r.GetBool());
        Assert.Equal(new Vector3(1, 2, 3), r.GetVector3());
    }
}
