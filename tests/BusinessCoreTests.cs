/*
 * Tests cover the business layer's transaction queue and parallel executer, the sync history file,
 * the task sorter with its longest common subsequence, task equality and ordinal sorting, and the
 * StringUtil category and id helpers. The history test points Business.Context.ConfigPath at a
 * fresh temp folder. It also clears SyncHistory's private static _instance by reflection, so the
 * next GetInstance builds a new object that reads the saved file. A finally block restores both,
 * so later tests see the original path and no cached history.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Business.Entities;
using Business.Logic;
using Xunit;

/// <summary>
/// Test classes tagged with this collection name share one collection, and DisableParallelization
/// keeps that collection from running at the same time as others.
/// </summary>
[CollectionDefinition("Business statics", DisableParallelization = true)]
public class BusinessStaticsCollection
{
}

// SyncHistory and Business.Context are process-wide, so these tests run alone.
[Collection("Business statics")]
public class BusinessCoreTests
{
    /// <summary>
    /// Act builds an action with a fixed direction, name and reason, so only its type varies; the
    /// tests read its Result after it runs.
    /// </summary>
    static SyncAction Act(SyncType type)
    {
        return new SyncAction(SyncDirection.OutlookToGoogle, type, "x", new SyncReason("test"));
    }

    [Fact]
    public void CommitCurrentRunsAtOnceAndKeepsSoftFailures()
    {
        var log = new List<string>();
        var h = new TransactionHandler(false, 1);
        SyncAction failing = Act(SyncType.UpdateTask);
        // A SyncActionException with MinorError is expected to be recorded on the action's Result
        // while the commit carries on, so the second action and the callback still run and log
        // ends as ["a2", "cb"].
        h.QueueAction(() => { throw new SyncActionException(ExecutionResult.MinorError, "too long"); }, failing);
        h.QueueAction(() => log.Add("a2"), Act(SyncType.UpdateTask));
        h.CommitCurrent(() => log.Add("cb"));
        Assert.Equal(new[] { "a2", "cb" }, log);
        Assert.Equal(ExecutionResult.MinorError, failing.Result.ExecResult);

        // Any other exception type is expected to escape CommitCurrent before the callback runs.
        h.QueueAction(() => { throw new InvalidOperationException("boom"); }, Act(SyncType.CreateTask));
        Assert.Throws<InvalidOperationException>(() => h.CommitCurrent(() => log.Add("not run")));
        Assert.DoesNotContain("not run", log);

        // The parallel executer runs again after a failed run, and fails no more.
        SyncAction boom = Act(SyncType.CreateTask), a3 = Act(SyncType.UpdateTask), a4 = Act(SyncType.UpdateTask);
        h.QueueAction(() => { throw new InvalidOperationException("boom"); }, boom);
        h.QueueAction(() => log.Add("a3"), a3);
        h.QueueAction(() => log.Add("a4"), a4);
        var p = new ParallellActionExecuter(1);
        Assert.Throws<InvalidOperationException>(() => p.Execute(new List<SyncAction> { boom }));
        p.Execute(new List<SyncAction> { a3, a4 });
        // Skip(2) drops "a2" and "cb" from the first commit, so only the two later actions remain,
        // in the order they were executed.
        Assert.Equal(new[] { "a3", "a4" }, log.Skip(2));
    }

    [Fact]
    public void SyncHistorySavesLoadsAndWipes()
    {
        string dir = Path.Combine(Path.GetTempPath(), "hist" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        string oldPath = Business.Context.ConfigPath;
        // _instance is SyncHistory's private static singleton, and setting it to null forces
        // GetInstance to build a new one.
        FieldInfo instance = typeof(SyncHistory).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
        try
        {
            Business.Context.ConfigPath = dir;
            instance.SetValue(null, null);
            var root = new TasksRoot();
            var list = new TaskList("L");
            root.lists.Add(list);
            list.AddTask(new Task("synced") { id = "g1", OutlookId = new OutlookId("e1", "s1") });
            list.AddTask(new Task("mail") { id = "g2", IsMail = true, OutlookId = new OutlookId("e2", "s1") });
            // This task has no Google id, and the assertions below expect only "g1" and "g2" to be
            // kept in the history.
            list.AddTask(new Task("new"));
            SyncHistory.GetInstance().SetData(root);
            SyncHistory.GetInstance().Save();

            instance.SetValue(null, null);
            SyncHistory loaded = SyncHistory.GetInstance();
            Assert.Equal(new[] { "g1", "g2" }, loaded.GoogleIds.OrderBy(i => i));
            Assert.True(loaded.IsItemWithIdAsMail("g2"));
            Assert.False(loaded.IsItemWithIdAsMail("g1"));
            Assert.Equal(new OutlookId("e1", "s1"), loaded.GetOutlookIdFor("g1"));

            // WipeTaskHistory is expected to drop the plain task entries but keep the mail entry,
            // leaving only "g2".
            loaded.WipeTaskHistory();
            Assert.Equal(new[] { "g2" }, loaded.GoogleIds);

            // Wipe is expected to delete the history file and leave GetInstance with no ids at
            // all.
            SyncHistory.Wipe();
            Assert.False(File.Exists(Path.Combine(dir, SyncHistory.FileName)));
            Assert.Empty(SyncHistory.GetInstance().GoogleIds);
        }
        finally
        {
            Business.Context.ConfigPath = oldPath;
            instance.SetValue(null, null);
            Directory.Delete(dir, true);
        }
    }

    static TaskList ListOf(params string[] ids)
    {
        // Tasks get ordinals 0, 1, 2, … in argument order, and each id is also used as the task's
        // name.
        var list = new TaskList("L") { id = "list" };
        int ordinal = 0;
        foreach (string id in ids)
            list.AddTask(new Task(id) { id = id, Ordinal = ordinal++ });
        return list;
    }

    [Fact]
    public void TaskSorterMovesOnlyTasksOffTheCommonOrder()
    {
        TaskList source = ListOf("a", "b", "c", "d");
        TaskList dest = ListOf("b", "a", "c", "d");
        var moves = new List<string>();
        // The lists "a b c d" and "b a c d" share a common order of length three, for example "a c
        // d", so a single move of the other task is expected. The callback gets the moved task and
        // the task it should follow, or null when it should go first, shown as "-".
        new TaskSorter().Sort(source, dest, (t, prior) => moves.Add(t.id + ">" + (prior == null ? "-" : prior.id)));
        Assert.Equal(new[] { "a", "b", "c", "d" }, dest.Tasks.Select(t => t.id));
        Assert.Single(moves);

        moves.Clear();
        // "x" is not in the source, and "a", "b" and "d" already follow the source order, so no
        // move is expected.
        new TaskSorter().Sort(source, ListOf("a", "b", "x", "d"), (t, prior) => moves.Add(t.id));
        Assert.Empty(moves);

        // A long list in reverse order is sorted in moments; a repeated item is no error.
        string[] ids = Enumerable.Range(0, 30).Select(i => "t" + i).ToArray();
        dest = ListOf(Enumerable.Reverse(ids).ToArray());
        // The sort runs on a background thread so that a hanging sort cannot keep the test process
        // alive; Join waits up to 20 seconds for it.
        var sort = new System.Threading.Thread(() => new TaskSorter().Sort(ListOf(ids), dest, (t, prior) => { })) { IsBackground = true };
        sort.Start();
        Assert.True(sort.Join(20000));
        Assert.Equal(ids, dest.Tasks.Select(t => t.id));
        // Lists with a repeated "a" are expected to give the common subsequence ["b", "a"] without
        // error.
        Assert.Equal(new[] { "b", "a" }, new Business.Logic.Algorithmic.LongestCommonSubsequence().GetLCS(new List<string> { "a", "b", "a" }, new List<string> { "b", "a" }));
    }

    [Fact]
    public void TaskDataEqualityAndOrdinalOrder()
    {
        var a = new Task("n") { id = "1", notes = null };
        var b = new Task("n") { id = "1", notes = "" };
        // A null note and an empty note are expected to count as equal.
        Assert.True(a.DataEquals(b));
        b.completed = true;
        Assert.False(a.DataEquals(b));
        // With both flags true, tasks that differ only in id are expected to be equal.
        Assert.True(new Task("n") { id = "1" }.DataEquals(new Task("n") { id = "2" }, true, true));

        TaskList list = ListOf("x", "y", "z");
        // The ordinals become x=5, y=1 and z=2, so ascending order gives y, z, x and descending
        // order gives x, z, y.
        list.Tasks[0].Ordinal = 5;
        Assert.Equal(new[] { "y", "z", "x" }, list.SortedByOrdinal().Tasks.Select(t => t.id));
        Assert.Equal(new[] { "x", "z", "y" }, list.SortedByOrdinalDesc().Tasks.Select(t => t.id));
    }

    [Fact]
    public void StringUtilCategoriesAndIds()
    {
        // With the '@' prefix, the category that starts with it is expected to win over the first
        // one, and both ';' and ',' act as separators.
        Assert.Equal("@Work", StringUtil.GetPrimaryCategory("Home; @Work", '@'));
        // With no prefix, the first category is expected to be taken.
        Assert.Equal("Home", StringUtil.GetPrimaryCategory("Home, @Work", null));
        // Null categories are expected to map to the default list name.
        Assert.Equal(TaskList.DefaultListName, StringUtil.GetPrimaryCategory(null, '@'));
        // A category that matches "Sync" without regard to case is expected to come back in the
        // spelling given; with no match, the only category present is returned.
        Assert.Equal("Sync", StringUtil.GetSingleCategory("Home, sync", "Sync"));
        Assert.Equal("Home", StringUtil.GetSingleCategory("Home", "Sync"));
        Assert.True(StringUtil.IsGuid(Guid.NewGuid().ToString()));
        // A string that is not a GUID, and null, are both expected to be rejected.
        Assert.False(StringUtil.IsGuid("MDEyNTk2NjE5MzU0ODQ0NTQ3NjU6MDow"));
        Assert.False(StringUtil.IsGuid(null));
        // A task built from only a name is expected to carry a temporary Google id.
        Assert.True(new Task("t").HasTempGoogleId);
    }
}
