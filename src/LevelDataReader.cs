/*
 * Parses level text into segments of letter rows keyed by level number, then feeds them one row at
 * a time through a queue. Each Set call for a level, endless, boss or tutorial queues lead-in rows
 * and switches mode. GetNextRowLetters refills the queue with a random segment whenever it runs
 * dry. _usedSegmentsDict records queued segment ids per level, so random picks avoid repeats until
 * a level is exhausted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

//segment<row<letter>x rows>x numers of segments
//Dictionary<level, List<segment>>

public class LevelSegmentData {
    /// <summary>
    /// Level -1 with segment -1 marks generated empty and gate segments.
    /// </summary>
    public int Level = 1;
    public int Segment;

    public List<List<string>> Rows;

    public LevelSegmentData () {
        Rows = new List<List<string>>();
    }
}

public class LevelDataReader {

    Queue<List<string>> _rowsQueue;
    Dictionary<int, List<int>> _usedSegmentsDict;
    /// <summary>
    /// The level used for refills outside endless mode; GetSegment also stamps it on the segments
    /// it builds.
    /// </summary>
    int _currentLevel;
    Dictionary<int, List<LevelSegmentData>> _allSegmentsDict;
    /// <summary>
    /// When set by tutorial or boss mode, refills queue blank rows instead of level segments.
    /// </summary>
    bool _emptyLevelMode = false;
    bool _endlessMode = false;



    private const int EMPTY_ROWS_AFTER_GATE = 30;

    public const string EMPTY_ROW = "e";

    const int EMPTY_SEGMENT_ROWS = 2;

    public LevelDataReader () {
        _currentLevel = 0;
        _rowsQueue = new Queue<List<string>>();

        _usedSegmentsDict = new Dictionary<int, List<int>>();
        ReadAllLevels();
    }

    /// <summary>
    /// A new level queues 2 blank rows, then a gate row followed by 29 blank rows, then segment 1
    /// of the level. Anything already queued stays in front.
    /// </summary>
    public void SetLevel (int pUpcomingLevel) {
        _endlessMode = false;
        _emptyLevelMode = false;
        _currentLevel = pUpcomingLevel;

        // GetEmptySegment also creates the level -1 entry in _usedSegmentsDict, which
        // QueueSegmentData needs for the gate segment queued next.
        var emptySegment = GetEmptySegment(EMPTY_SEGMENT_ROWS);
        QueueSegmentData(emptySegment);

        var gateSegment = GetGateSegment(EMPTY_ROWS_AFTER_GATE);
        QueueSegmentData(gateSegment);

        var segment = GetSegmentData(_currentLevel, 1);
        QueueSegmentData(segment);
    }
    private LevelSegmentData GetGateSegment (int pTotalRows) {
        // A count of zero or less is raised to 1, so the gate row itself is always produced.
        if (pTotalRows <= 0) {
            Debug.LogError ("Need at least one row to add a gate");
            pTotalRows = 1;
        }
        LevelSegmentData gateData = new LevelSegmentData();
        gateData.Level = -1;
        gateData.Segment = -1;

        for (int i = 0; i < pTotalRows; i++) {
            List<string> rowData = new List<string>();
            for (int j = 0; j < 8; j++) {
                // Only the first cell of the first row is the gate marker "G"; every other cell is
                // empty.
                if (i == 0 && j == 0) {
                    rowData.Add ("G");
                } else {
                    rowData.Add (EMPTY_ROW);
                }
            }
            gateData.Rows.Add (rowData);
        }

        return gateData;
    }

    /// <summary>
    /// Returns the highest level key present, not the number of entries. It returns 0 if no key is
    /// positive.
    /// </summary>
    internal int GetLevelCount () {
        int highest = 0;
        foreach (KeyValuePair<int, List<LevelSegmentData>> kvp in _allSegmentsDict) {
            highest = Math.Max (highest, kvp.Key);
        }
        return highest;
    }

    /// <summary>
    /// Collects each distinct letter across every parsed segment, including the empty-row marker.
    /// </summary>
    internal List<string> GetAllLetters () {
        List<string> letters = new List<string>();

        foreach (KeyValuePair<int, List<LevelSegmentData>> kvp in _allSegmentsDict) {
            foreach (LevelSegmentData segment in kvp.Value) {
                foreach (List<string> tempList in segment.Rows) {
                    foreach (string letter in tempList) {
                        if (!letters.Contains (letter)) {
                            letters.Add (letter);
                        }
                    }
                }
            }
        }
        return letters;
    }

    internal void ClearQueuedSegments () {
        _rowsQueue.Clear ();
    }

    internal void SetEndlessMode () {
        _endlessMode = true;
        _emptyLevelMode = false;
        // Clearing the used ids lets endless mode pick from every segment again. The empty segment
        // created next re-adds the level -1 entry.
        _usedSegmentsDict.Clear();

        LevelSegmentData emptySegment = GetEmptySegment(EMPTY_SEGMENT_ROWS);
        QueueSegmentData(emptySegment);

        LevelSegmentData gateSegment = GetGateSegment(EMPTY_ROWS_AFTER_GATE);
        QueueSegmentData(gateSegment);

        // The first endless segment comes straight from GetRandomSegment, so the empty-mode and
        // missing-level checks in QueueRandomSegment do not apply to it.
        var levelNumber = GetrandomLevelNumber ();
        var segment = GetRandomSegment(levelNumber);
        QueueSegmentData (segment);
    }

    internal void QueueTextSegment (TextAsset pTextSegment) {
        // Text segments go straight onto the queue and are not recorded as used.
        LevelSegmentData segmentData = GetSegment (pTextSegment);

        foreach (List<string> tempList in segmentData.Rows) {
            _rowsQueue.Enqueue (tempList);
        }
        
    }

    internal void SetBossMode ()
    {
        // Boss mode queues the gate lead-in and then refills only with blank rows. Boss summons
        // add their own rows through QueueTextSegment.
        _emptyLevelMode = true;
        LevelSegmentData emptySegment = GetEmptySegment(EMPTY_SEGMENT_ROWS);
        QueueSegmentData(emptySegment);

        LevelSegmentData gateSegment = GetGateSegment(EMPTY_ROWS_AFTER_GATE);
        QueueSegmentData(gateSegment);
    }

    int GetrandomLevelNumber () {
        var minLevel = 1;
        int maxLevel = -1;
        foreach (KeyValuePair<int, List<LevelSegmentData>> kvp in _allSegmentsDict) {
            maxLevel = Mathf.Max (maxLevel, kvp.Key);
        }
        // Random.Range with ints excludes its maximum, hence the + 1: keys 1 to 5 give a level
        // from 1 to 5.
        return UnityEngine.Random.Range (minLevel, maxLevel + 1);
    }

    internal void SetEmptyLevel () {
        _endlessMode = false;
        _emptyLevelMode = true;
        // Only one blank row is queued here; later rows come from empty-mode refills.
        LevelSegmentData emptySegment = GetEmptySegment(1);
        QueueSegmentData(emptySegment);
    }

    private LevelSegmentData GetEmptySegment (int pEmptyRows) {
        LevelSegmentData levelData = new LevelSegmentData();
        levelData.Level = -1;
        levelData.Segment = -1;

        if (!_usedSegmentsDict.ContainsKey(levelData.Level)) {
            _usedSegmentsDict.Add(levelData.Level, new List<int>());
        }

        for (int i = 0; i < pEmptyRows; i++) {
            List<string> rowData = new List<string>();
            for (int j = 0; j < 8; j++) {
                rowData.Add(EMPTY_ROW);
            }
            levelData.Rows.Add(rowData);
        }
        return levelData;
    }

    public List<string> GetNextRowLetters () {
        // The queue is refilled only when empty, so rows queued by Set calls or summons always
        // play out first. If the refill queues nothing, Dequeue throws InvalidOperationException.
        if (_rowsQueue.Count <= 0) {
            if (_endlessMode) {
                QueueRandomSegment (GetrandomLevelNumber ());
            } else {
                QueueRandomSegment (_currentLevel);
            }
        }

        return _rowsQueue.Dequeue ();
    }

    private void QueueRandomSegment (int pLevel) {

        if (_emptyLevelMode) {
            // Two blank rows per refill keep spawning going while no level content is wanted.
            LevelSegmentData emptySegment = GetEmptySegment(2);
            QueueSegmentData(emptySegment);
            return;
        }


        if (!_allSegmentsDict.ContainsKey(pLevel)) {
            Debug.LogError("Segment dictionary doesnt contain levels for level " + pLevel);
            return;
        }

        List<LevelSegmentData> levelSegments = _allSegmentsDict[pLevel];
        if (levelSegments == null) {
            Debug.LogError("No segments for level " + pLevel);
            return;
        }

        LevelSegmentData segment = GetRandomSegment(pLevel);
        QueueSegmentData (segment);
    }

    internal void Cleanup () {
        _rowsQueue.Clear ();
        _usedSegmentsDict.Clear ();
    }

    private void QueueSegmentData (LevelSegmentData pSegmentData) {
        // The segment's level must already have an entry here. GetEmptySegment, GetRandomSegment
        // and GetSegmentData create it.
        _usedSegmentsDict[pSegmentData.Level].Add(pSegmentData.Segment);

        foreach (List<string> rowData in pSegmentData.Rows) {
            _rowsQueue.Enqueue (rowData);
        }
    }


    LevelSegmentData GetSegment (TextAsset pSegmentText) {
        // Uses the same row rules as ReadAllLevels, but every line of 8 or more characters joins
        // one segment, and no headers or comments are parsed.
        string[] rows = pSegmentText.text.Split('\n');
        LevelSegmentData levelData = new LevelSegmentData();
        levelData.Level = _currentLevel;
        levelData.Segment = 0;
        for (int i = 0; i < rows.Length; i++) {
            if (rows[i].Length >= 8) {
                List<string> letters = new List<string> ();
                foreach (char letter in rows [i]) {
                    if (!Char.IsWhiteSpace (letter)) {
                        letters.Add (letter.ToString ());
                    }
                }
                // Letters are reversed, so "ABCDEFGH" is stored with H first and A last.
                letters.Reverse ();
                levelData.Rows.Add (letters);
            }
        }
        return levelData;
    }

    LevelSegmentData GetRandomSegment (int pLevel) {

        if (!_usedSegmentsDict.ContainsKey(pLevel)) {
            _usedSegmentsDict.Add(pLevel, new List<int>());
        }
        
        //no un-used segments
        if (_usedSegmentsDict.ContainsKey(pLevel) && _usedSegmentsDict[pLevel].Count == _allSegmentsDict[pLevel].Count) {
            _usedSegmentsDict[pLevel].Clear();
            return _allSegmentsDict[pLevel].RandomItem<LevelSegmentData>();
        }

        List<int> unUsedSegments = new List<int>();

        foreach (LevelSegmentData segmentData in _allSegmentsDict[pLevel]) {
            if (!_usedSegmentsDict[pLevel].Contains(segmentData.Segment)) {
                unUsedSegments.Add (segmentData.Segment);
            }
        }

        // Picks a random id among the segments not yet used; e.g. segments 1–4 with 1 and 3 used
        // gives 2 or 4.
        int randomUnUsedSegment = unUsedSegments.RandomItem<int>();
        return GetSegmentData (pLevel, randomUnUsedSegment);
    }
    LevelSegmentData GetSegmentData (int pLevel, int pSegmentId) {
        LevelSegmentData segmentData = null;
        if (!_allSegmentsDict.ContainsKey(pLevel)) {
            Debug.LogError("No segments for level " + pLevel);
        }

        if (!_usedSegmentsDict.ContainsKey(pLevel)) {
            _usedSegmentsDict.Add(pLevel, new List<int>());
        }

        foreach (LevelSegmentData levelData in _allSegmentsDict[pLevel]) {
            if (levelData.Segment == pSegmentId) {
                segmentData = levelData;
                break;
            }
        }

        // Returns null when no segment has the requested id.
        return segmentData;
    }

    void ReadAllLevels () {
        string levelFile;

        string fileName = "levels";
        if (Application.isEditor) {
            Debug.Log ("Loading editor levels");
            fileName = "levels_editor";
        }

        TextAsset levelData = (TextAsset)Resources.Load (fileName); // "levels"
        // The final empty row closes the last segment as well.
        levelFile = levelData.text + "\n";
        string[] rows = levelFile.Split('\n');
       
        _allSegmentsDict = new Dictionary<int, List<LevelSegmentData>>();
        LevelSegmentData tempSegment = null;
        for (int i = 0; i < rows.Length; i++) {
            // A "#level:L-S" header starts a segment, e.g. "#level:3-2" gives level 3, segment 2.
            // Following lines of at least 8 characters become rows with whitespace removed, and
            // "//" lines are skipped. Any shorter line, such as a blank one, files the segment
            // under its level.
            if (rows[i].StartsWith("#level:")) {
                //specific signature of a level and feataure descriptions
                var levelAndSegment = rows [i].Split (':');
                var levelAndSegmentMap = levelAndSegment [1].Split ('-');
                tempSegment = new LevelSegmentData();
                tempSegment.Level = int.Parse (levelAndSegmentMap [0]);
                tempSegment.Segment = int.Parse (levelAndSegmentMap [1]);
                
            } else if (rows[i].StartsWith("//")) {
                    continue;
            } else if (rows[i].Length >= 8) {

                List<string> letters = new List<string>();
                foreach (char letter in rows [i]) {
                    if (!Char.IsWhiteSpace (letter)) {
                        letters.Add (letter.ToString ());
                    }
                }
                letters.Reverse();
                tempSegment.Rows.Add(letters);
            }
            //empty space in the middle. Save to list and make a new one
            else {
                // Further short lines in a row do nothing, because tempSegment is reset to null
                // once the segment is filed.
                if (tempSegment != null) {
                    if (!_allSegmentsDict.ContainsKey(tempSegment.Level)) {
                        _allSegmentsDict.Add(tempSegment.Level, new List<LevelSegmentData>());
                    }
                    _allSegmentsDict[tempSegment.Level].Add(tempSegment);
                    tempSegment = null;
                }
            }
        }
    }

    private void PrintCurrentQueue () {
        string queueText = string.Empty;
        foreach (List<string> tempList in _rowsQueue) {
            string rowText = string.Empty;
            foreach (string letter in tempList) {
                rowText += letter;
            }
            rowText += "\n";
            queueText += rowText;
        }
        Debug.Log ("Current queue: \n" + queueText);
    }
}
