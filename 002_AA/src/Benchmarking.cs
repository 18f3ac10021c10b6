/*
 * Runs timing micro-benchmarks in Unity. Start stores the component in a static instance and
 * starts a coroutine that waits half a second and then fills two hash sets and a 99999-entry list
 * of random-cost route solutions. It then times RunSort2, RunSort1 and RunSort0 five times each
 * through RunBench(count, action) and logs the strings that Process builds from the timings. The
 * other Run methods are paired variants of small operations that can be passed to the same timing
 * helper.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;
using System.Collections;

public class Benchmarking : BaseMonoBehaviour
{
    /// <summary>
    /// Set in Start. CustomUpdate2 and several benchmarks read fields through it, so Start must run
    /// before they do.
    /// </summary>
    public static Benchmarking instance;
    float time = 12;
    public int gameTime = 4;

    Player p;
    List<Player> pList;
    Dictionary<int, Player> pList2;
    int playerCount;

    List<Building> bList;

    Dictionary<int, int> dictEntityList = new Dictionary<int, int>();
    Dictionary<int, List<byte>> timestamps = new Dictionary<int, List<byte>>();

    Dictionary<byte, byte> itemTransportPriorities = new Dictionary<byte, byte>();

    List<BenchmarkEntityClass> entityList;
    Queue<BenchmarkEntityClass> testQueue = new Queue<BenchmarkEntityClass>();
    List<BenchmarkEntityClass> testList1 = new List<BenchmarkEntityClass>();
    List<BenchmarkEntityClass> testList2 = new List<BenchmarkEntityClass>();
    HashSet<BenchmarkEntityClass> testHashSet = new HashSet<BenchmarkEntityClass>();
    HashSet<BenchmarkEntityClass2> testHashSet2 = new HashSet<BenchmarkEntityClass2>();

    int entityCount = 20000;

    BenchmarkEntityClass checkClass;

    /// <summary>
    /// Two distinct objects with equal a; BenchmarkEntityClass has no equality override, so ==
    /// compares references and yields false.
    /// </summary>
    BenchmarkEntityClass testEquality1AObj = new BenchmarkEntityClass { a = 2 };
    BenchmarkEntityClass testEquality1BObj = new BenchmarkEntityClass { a = 2 };

    /// <summary>
    /// Same values, but BenchmarkEntityClass2 compares by a, so Equals on these two yields true.
    /// </summary>
    BenchmarkEntityClass2 testEquality2AObj = new BenchmarkEntityClass2 { a = 2 };
    BenchmarkEntityClass2 testEquality2BObj = new BenchmarkEntityClass2 { a = 2 };

    BenchmarkEntityClass2 checkClass2;

    List<Item> itemList;

    Game game;

    int[] heightData;

    int heightData1 = 4;


    List<RoutePathfinderTransportRouteSolution> transportRouteSolutions = new List<RoutePathfinderTransportRouteSolution>();


    // Use this for initialization
    void Start()
    {
        instance = this;
        StartCoroutine(RunBench());
    }

    IEnumerator RunBench()
    {
        Debug.Log("running benchmarks...");

        yield return new WaitForSeconds(0.5f);
    
        heightData = new int[] { 0, 1, 2, 3 };

        // Every BenchmarkEntityClass2 here has a = 0, so all of them are equal and share a hash.
        // testHashSet2 therefore ends up with one element, while testHashSet, which uses reference
        // equality, keeps all 20000. checkClass and checkClass2 hold the first object of each
        // kind.
        for (int i = 0; i < entityCount; i++)
        {
            BenchmarkEntityClass e = new BenchmarkEntityClass();
            if (checkClass == null)
            {
                checkClass = e;
            }

            BenchmarkEntityClass2 e2 = new BenchmarkEntityClass2();
            if (checkClass2 == null)
            {
                checkClass2 = e2;
            }
            testHashSet.Add(e);
            testHashSet2.Add(e2);
        }

        // Integer Range excludes its maximum, so costs fall between 0 and 9999998.
        for (int i = 0; i < 99999; i++)
        {
            RoutePathfinderTransportRouteSolution sol = new RoutePathfinderTransportRouteSolution();
            sol.cost = UnityEngine.Random.Range(0, 9999999);
            this.transportRouteSolutions.Add(sol);
        }



        int count = 5;

        // Each call runs the sort five times and returns the elapsed seconds of each run. Every
        // sort repopulates the list first, so those timings include the fill.
        string sresults3 = Process(RunBench(count, () => RunSort2()));
        string sresults2 = Process(RunBench(count, () => RunSort1()));
        string sresults1 = Process(RunBench(count, () => RunSort0()));

        Debug.Log(sresults3);
        Debug.Log(sresults2);
        Debug.Log(sresults1);
    }

    /// <summary>
    /// Clears and refills the list, so each sort works on fresh unsorted data rather than on a list
    /// a previous run already sorted.
    /// </summary>
    void PopulateTransportRouteSolutions()
    {
        this.transportRouteSolutions.Clear();
        for (int i = 0; i < 99999; i++)
        {
            RoutePathfinderTransportRouteSolution sol = new RoutePathfinderTransportRouteSolution();
            sol.cost = UnityEngine.Random.Range(0, 9999999);
            this.transportRouteSolutions.Add(sol);
        }
    }

    /// <summary>
    /// The three sorts differ only in how the comparison is supplied: a method group, a lambda or
    /// an anonymous delegate. Each orders ascending by cost.
    /// </summary>
    void RunSort0()
    {
        PopulateTransportRouteSolutions();
        this.transportRouteSolutions.Sort(Comparison);
    }

    int Comparison(RoutePathfinderTransportRouteSolution x, RoutePathfinderTransportRouteSolution y)
    {
        return x.cost.CompareTo(y.cost);
    }


    void RunSort1()
    {
        PopulateTransportRouteSolutions();
        this.transportRouteSolutions.Sort((RoutePathfinderTransportRouteSolution sol1, RoutePathfinderTransportRouteSolution sol2) => { return sol1.cost.CompareTo(sol2.cost); } );
    }


    void RunSort2()
    {
        PopulateTransportRouteSolutions();
        this.transportRouteSolutions.Sort(delegate (RoutePathfinderTransportRouteSolution sol1, RoutePathfinderTransportRouteSolution sol2) {
            return sol1.cost.CompareTo(sol2.cost);
        });
    }

    void RunDictAssignmentCheck1()
    {
        // Clearing first is required because Add throws on a duplicate key; the indexer in
        // RunDictAssignmentCheck2 overwrites instead.
        dictEntityList.Clear();

        for (int i = 0; i < 1000000; i++)
        {
            dictEntityList.Add(i, i);
        }
    }

    void RunDictAssignmentCheck2()
    {
        dictEntityList.Clear();

        for (int i = 0; i < 1000000; i++)
        {
            dictEntityList[i] = i;
        }
    }

    void RunDataEncodeCheck1()
    {
        int inOffset = 0;

        int offset = 0;

        // Each call allocates a new 99999999-byte buffer, so the allocation is part of the timed
        // cost.
        byte[] buffer = new byte[99999999];

        for (int i = 0; i < 100000; i++)
        {
            offset = DataEncoder.Encode((byte)inOffset, buffer, offset);
        }
    }

    void RunDataEncodeCheck2()
    {
        int inOffset = 0;

        int offset = 0;

        byte[] buffer = new byte[99999999];

        for (int i = 0; i < 100000; i++)
        {
            offset = DataEncoder.Encode((int)inOffset, buffer, offset);
        }
    }

    void RunArrayCheck1()
    {
        for (int i = 0; i < 1000000; i++)
        {
            int temp = heightData[1];
        }
    }

    void RunArrayCheck2()
    {
        for (int i = 0; i < 1000000; i++)
        {
            int temp = heightData1;
        }
    }

    void RunQueueListAddCheck1()
    {
        for (int i = 0; i < entityCount; i++)
        {
            testQueue.Enqueue(new BenchmarkEntityClass());
        }
    }

    void RunQueueListAddCheck2()
    {
        for (int i = 0; i < entityCount; i++)
        {
            testList1.Add(new BenchmarkEntityClass());
        }

        // Builds the queue from the filled list in one step, replacing whatever
        // RunQueueListAddCheck1 enqueued.
        testQueue = new Queue<BenchmarkEntityClass>(testList1);
    }



    /// <summary>
    /// Dequeue throws on an empty queue, so at least entityCount items must have been queued
    /// beforehand.
    /// </summary>
    void RunQueueListCheck1()
    {
        for (int i = 0; i < entityCount; i++)
        {
            testQueue.Dequeue();
        }
    }

    /// <summary>
    /// RemoveAt(0) shifts every remaining element down one slot, while RunQueueListCheck3 removes
    /// from the end, where nothing shifts. Both need at least entityCount elements in their list.
    /// </summary>
    void RunQueueListCheck2()
    {
        for (int i = 0; i < entityCount; i++)
        {
            testList1.RemoveAt(0);
        }
    }

    void RunQueueListCheck3()
    {
        int x = entityCount;
        while (--x >= 0)
        {
            testList2.RemoveAt(x);
        }
    }



    /// <summary>
    /// The empty loops here and in the other Reference and Conversion checks measure only loop
    /// overhead, as a baseline for the loops that do work.
    /// </summary>
    void RunReferenceCheck0()
    {
        int x = 1;

        for (int i = 0; i < 100000; i++)
        {
        }
    }

    void RunReferenceCheck1()
    {
        for (int i = 0; i < 100000; i++)
        {
            bool receptionConditions = FloorData.seaLevel >= 7;
        }
    }

    void RunReferenceCheck2()
    {
        for (int i = 0; i < 100000; i++)
        {
        }
    }

    void RunReferenceCheck3()
    {
        for (int i = 0; i < 100000; i++)
        {
        }
    }

    /// <summary>
    /// Adds a cached int on each pass, as the counterpart of RunCountCheck2 reading pList.Count
    /// every time.
    /// </summary>
    void RunCountCheck1()
    {
        int count = 0;

        for (int i = 0; i < 1000000; i++)
        {
            count += playerCount;
        }
    }

    void RunCountCheck2()
    {
        int count = 0;

        for (int i = 0; i < 1000000; i++)
        {
            count += pList.Count;
        }
    }

    void RunConversionCheck1()
    {
        BuildingID x = BuildingID.Lumberjack_Hut;

        for (int i = 0; i < 100000; i++)
        {
        }
    }

    void RunConversionCheck2()
    {
        int x = 3;

        for (int i = 0; i < 100000; i++)
        {
        }
    }

    void RunConversionCheck3()
    {
        byte x = 3;

        for (int i = 0; i < 100000; i++)
        {
        }
    }

    /// <summary>
    /// Random benchmarkIds fall between 0 and 199. The comparison orders by the priority found in
    /// itemTransportPriorities and breaks ties by byteTypeId, so every drawn id needs an entry
    /// there or the lookup throws.
    /// </summary>
    void RunSortCheck1()
    {
        List<Item> itemList = new List<Item>();

        for (int i = 0; i < 400; i++)
        {
            Item item = new Item();
            item.benchmarkId = (byte)UnityEngine.Random.Range(0, 200);
            itemList.Add(item);
        }

        itemList.Sort(delegate(Item item1, Item item2)
        {
            var p1 = itemTransportPriorities[item1.benchmarkId];
            var p2 = itemTransportPriorities[item2.benchmarkId];

            if (p1 < p2)
                return -1;
            else if (p1 > p2)
                return 1;

            return item1.byteTypeId.CompareTo(item2.byteTypeId);
        });
    }

    void RunSortCheck2()
    {
        List<Item> itemList = new List<Item>();

        for (int i = 0; i < 400; i++)
        {
            Item item = new Item();
            item.benchmarkId = (byte)UnityEngine.Random.Range(0, 200);
            itemList.Add(item);
        }

        // Compares priority only, and List.Sort is not stable, so items with equal priority end up
        // in no fixed relative order.
        itemList.Sort(delegate(Item item1, Item item2)
        {
            var p1 = itemTransportPriorities[item1.benchmarkId];
            var p2 = itemTransportPriorities[item2.benchmarkId];

            return p1.CompareTo(p2);
        });
    }

    /// <summary>
    /// Makes 1000 dictionary lookups by key, as the counterpart of RunTimestampCheck2 checking a
    /// field on each player in every pass.
    /// </summary>
    void RunTimestampCheck1()
    {
        List<byte> t;

        for (int i = 0; i < 1000; i++)
        {
            bool success = (timestamps.TryGetValue(i, out t));
        }
    }

    void RunTimestampCheck2()
    {
        for (int i = 0; i < 1000; i++)
        {
            for (int j = 0; j < playerCount; j++)
            {
                bool b = pList[j].nextEnergyTimestamp == null;
            }
        }
    }

    /// <summary>
    /// The cast truncates toward zero and FloorToInt rounds down. For this non-negative range both
    /// give the same value, so 12.7 becomes 12 either way.
    /// </summary>
    void RunCastCheck1()
    {
        for (int i = 0; i < 1000000; i++)
        {
            int num = (int)UnityEngine.Random.Range(0f, 999999f);
        }
    }

    void RunCastCheck2()
    {
        for (int i = 0; i < 1000000; i++)
        {
            int num = Mathf.FloorToInt(UnityEngine.Random.Range(0f, 999999f));
        }
    }

    /// <summary>
    /// FindAll allocates a new list on every call. The two variants differ in comparing against an
    /// int or a byte, drawn from 0 to 254.
    /// </summary>
    void RunLinqCheck1()
    {
        for (int i = 0; i < 1000; i++)
        {
            int rnd = UnityEngine.Random.Range(0, 255);
            int count = itemList.FindAll(delegate (Item _item) { return _item.pTypeId0 == rnd; }).Count;
        }
    }

    void RunLinqCheck2()
    {
        for (int i = 0; i < 1000; i++)
        {
            byte rnd = (byte)UnityEngine.Random.Range(0, 255);
            int count = itemList.FindAll(delegate (Item _item) { return _item.pTypeId1 == rnd; }).Count;
        }
    }




    /// <summary>
    /// ContainsKey followed by the indexer's read and write looks the key up three times; the
    /// TryGetValue-then-set in RunDictCheck2 does it twice.
    /// </summary>
    void RunDictCheck1()
    {
        for (int i = 0; i < 1000000; i++)
        {
            if (dictEntityList.ContainsKey(i))
            {
                dictEntityList[i]++;
            }
        }
    }

    void RunDictCheck2()
    {
        int x = 0;

        for (int i = 0; i < 1000000; i++)
        {
            if (dictEntityList.TryGetValue(i, out x))
            {
                dictEntityList[i] = x + 1;
            }
        }
    }

    /// <summary>
    /// Walks the list backwards from the last index. Update1 passes gameTime from a local, while
    /// Update2 has each entity read it through Benchmarking.instance.
    /// </summary>
    void RunEntityUpdate1()
    {
        int i = entityList.Count - 1;
        int gameTime = instance.gameTime;
        while (i >= 0)
        {
            var e = entityList[i];
            e.CustomUpdate1(gameTime);
            --i;
        }
    }

    void RunEntityUpdate2()
    {
        int i = entityList.Count - 1;
        int gameTime = instance.gameTime;
        while (i >= 0)
        {
            var e = entityList[i];
            e.CustomUpdate2();
            --i;
        }
    }



    /// <summary>
    /// The same contrast for a float: DoTest gets time as an argument, while DoTest2 reads
    /// instance.time itself. Each loop runs bList.Count times.
    /// </summary>
    void RunListAccess1()
    {
        int i = bList.Count - 1;
        float time = instance.time;
        while (i >= 0)
        {
            DoTest(time, "a");
            --i;
        }
    }

    void RunListAccess2()
    {
        int i = bList.Count - 1;
        while (i >= 0)
        {
            DoTest2("a");
            --i;
        }
    }

    void DoTest(float time, string bob) { }
    void DoTest2(string bob) { var temp = instance.time; }


    void RunAccess1()
    {
        for (int i = 0; i < 1000000; i++)
        {
            int id = p.gameId;
        }
    }

    void RunEqualityCheck1()
    {
        for (int i = 0; i < 1000000; i++)
        {
            bool b = testEquality1AObj == testEquality1BObj;
        }
    }

    void RunEqualityCheck2()
    {
        for (int i = 0; i < 1000000; i++)
        {
            bool b = testEquality2AObj.Equals(testEquality2BObj);
        }
    }

    void RunHashSetEqualityCheck1()
    {
        for (int i = 0; i < 1000000; i++)
        {
            bool b = testHashSet.Contains(checkClass);
        }
    }

    void RunHashSetEqualityCheck2()
    {
        for (int i = 0; i < 1000000; i++)
        {
            bool b = testHashSet2.Contains(checkClass2);
        }
    }

    /// <summary>
    /// Calls run count times and records the wall-clock seconds of each call from
    /// Time.realtimeSinceStartup, so a count of 5 yields five entries.
    /// </summary>
    List<float> RunBench(int count, System.Action run)
    {
        float start;
        List<float> logTimes = new List<float>();
        while (count-- > 0)
        {
            start = Time.realtimeSinceStartup;

            run();

            logTimes.Add(Time.realtimeSinceStartup - start);

        }

        return logTimes;
    }

    /// <summary>
    /// Puts the mean in front of the times, one per line. Times 0.25 and 0.75 sum to 1, giving
    /// "AVG: 0.5" followed by 0.25 and 0.75. An empty list divides 0 by 0 and reports NaN.
    /// </summary>
    string Process(List<float> logTimes)
    {
        string results = "";
        float sum = 0;

        for (int i = 0; i < logTimes.Count; i++)
        {
            sum += logTimes[i];
            results += logTimes[i] + "\n";
        }

        results = "AVG: " + (sum / logTimes.Count) + "\n" + results;

        return results;
    }
}

/// <summary>
/// Has no equality overrides, so == and hash sets compare instances by reference.
/// </summary>
public class BenchmarkEntityClass
{
    public int a;

    public int CustomUpdate1(int gameTime)
    {
        return 2 * gameTime;
    }

    /// <summary>
    /// Reads gameTime through the static instance, so this throws if Benchmarking.Start has not
    /// run.
    /// </summary>
    public int CustomUpdate2()
    {
        return 2 * Benchmarking.instance.gameTime;
    }
}

public class BenchmarkEntityClass2
{
    public int a;

    public int CustomUpdate1(int gameTime)
    {
        return 2 * gameTime;
    }

    public int CustomUpdate2()
    {
        return 2 * Benchmarking.instance.gameTime;
    }

    /// <summary>
    /// Returns false for null or for anything that is not a BenchmarkEntityClass2, and otherwise
    /// compares a. GetHashCode returns a, so equal objects always share a hash.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }

        BenchmarkEntityClass2 other = obj as BenchmarkEntityClass2;
        if (other == null)
        {
            return false;
        }

        return a == other.a;
    }

    /// <summary>
    /// The typed overload used by RunEqualityCheck2; it skips the as cast that the object overload
    /// needs.
    /// </summary>
    public bool Equals(BenchmarkEntityClass2 p)
    {
        if (p == null)
        {
            return false;
        }

        return a == p.a;
    }

    public override int GetHashCode()
    {
        return a;
    }
}
