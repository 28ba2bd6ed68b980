/*
 * Disk creates fresh temp folders, writes files with chosen write times and builds one-pair lists.
 * SyncerTests runs Syncer.RunSync on such pairs and checks the resulting files, counters, events
 * and IsWorking. ProjectTests saves and reloads projects through ProjectLoder and checks moving
 * pairs within a SyncProject. Parallel test runs are switched off for the whole assembly, since
 * the MainForm tests share one config file and one Log folder beside the program.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Torrinex.FileSyncer;
using Torrinex.FileSyncer.Entity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torrinex.Tests
{
    /// <summary>
    /// Folders and files for a test, under a new temporary folder.
    /// </summary>
    internal static class Disk
    {
        public static string NewDir()
        {
            // A GUID name keeps the folders of different tests and runs apart; the trailing slash
            // lets callers append file names directly.
            string dir = Path.Combine(Path.GetTempPath(), "torrinex-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static void Write(string path, string text, DateTime written)
        {
            // Parent folders are created so paths such as sub/deep.txt work, and the write time is
            // set after the text is written, because writing would change it.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            File.SetLastWriteTime(path, written);
        }

        public static ListItemCollection Pair(string src, string trg, int syncType)
        {
            // Other fields keep their defaults, so the pair is checked and allows creating files
            // unless a test changes that.
            ListItemCollection items = new ListItemCollection();
            items.Add(new ListItem { ItemName = "pair", SourcePath = src, TargetPath = trg, SyncType = syncType });
            return items;
        }
    }

    public class SyncerTests
    {
        /// <summary>
        /// Old is earlier than New, so a source file can be made newer or older than its target
        /// copy.
        /// </summary>
        static readonly DateTime Old = new DateTime(2020, 1, 1), New = new DateTime(2020, 6, 15);

        [Fact]
        public void TypeOneCopiesNewAndNewerFilesAndDeletesExtrasOnlyWhenAllowed()
        {
            string src = Disk.NewDir(), trg = Disk.NewDir();
            Disk.Write(src + "new.txt", "new", New);
            Disk.Write(src + "sub/deep.txt", "deep", New);
            Disk.Write(src + "newer.txt", "source", New);
            Disk.Write(trg + "newer.txt", "target", Old);
            Disk.Write(src + "same.txt", "source", Old);
            Disk.Write(trg + "same.txt", "target", Old);
            Disk.Write(src + "older.txt", "source", Old);
            Disk.Write(trg + "older.txt", "target", New);
            Disk.Write(trg + "extra.txt", "extra", Old);
            Disk.Write(trg + "gone/x.txt", "x", Old);
            ListItemCollection items = Disk.Pair(src, trg, (int)SyncType.AddNDel);
            Syncer syncer = new Syncer();

            // First run with DeleteAllow left at its default: new.txt, sub/deep.txt and the newer
            // file are copied, files with equal or newer target times are kept, and extras stay.
            // CntSEU of 1 matches the one overwritten file.
            syncer.RunSync(items, false);

            Assert.Equal("new", File.ReadAllText(trg + "new.txt"));
            Assert.Equal("deep", File.ReadAllText(trg + "sub/deep.txt"));
            Assert.Equal("source", File.ReadAllText(trg + "newer.txt"));
            Assert.Equal("target", File.ReadAllText(trg + "same.txt"));
            Assert.Equal("target", File.ReadAllText(trg + "older.txt"));
            Assert.True(File.Exists(trg + "extra.txt") && Directory.Exists(trg + "gone"));
            Assert.Equal(1, syncer.CntSEU);

            // With deletes allowed, the extra file and the folder with no source counterpart are
            // removed, counted as 2, while copied files stay.
            items[0].DeleteAllow = true;
            syncer.RunSync(items, false);

            Assert.False(File.Exists(trg + "extra.txt"));
            Assert.False(Directory.Exists(trg + "gone"));
            Assert.True(File.Exists(trg + "new.txt"));
            Assert.Equal(2, syncer.CntSED);
        }

        [Fact]
        public void TypeOneSkipsPairsThatAreNotCheckedAndCreatesOnlyWhenAllowed()
        {
            string src = Disk.NewDir(), trg = Disk.NewDir();
            Disk.Write(src + "a.txt", "a", New);
            ListItemCollection items = Disk.Pair(src, trg, (int)SyncType.AddOnly);
            // Indeterminate counts as not checked, so nothing is copied; a checked pair with
            // CreateAllow off then copies no new file either.
            items[0].IsSyncItem = CheckState.Indeterminate;
            new Syncer().RunSync(items, false);
            Assert.False(File.Exists(trg + "a.txt"));

            items[0].IsSyncItem = CheckState.Checked;
            items[0].CreateAllow = false;
            new Syncer().RunSync(items, false);
            Assert.False(File.Exists(trg + "a.txt"));
        }

        [Fact]
        public void APairWithAMissingSourceIsReportedAndKeptWhileTheOthersRun()
        {
            // The first pair's source is never created, and its target holds a file that a run
            // with deletes allowed would remove.
            string gone = Disk.NewDir() + "gone/", kept = Disk.NewDir(), src = Disk.NewDir(), trg = Disk.NewDir();
            Disk.Write(kept + "keep.txt", "keep", Old);
            Disk.Write(src + "a.txt", "a", New);
            ListItemCollection items = Disk.Pair(gone, kept, 1);
            items[0].DeleteAllow = true;
            items.Add(Disk.Pair(src, trg, 1)[0]);
            Syncer syncer = new Syncer();
            string errors = "";
            syncer.OnSyncerError += msg => errors += msg;

            // The error names the missing folder, that pair's target is left alone, the second
            // pair still copies, and IsWorking is false afterwards.
            syncer.RunSync(items, false);

            Assert.Contains("gone", errors);
            Assert.True(File.Exists(kept + "keep.txt"));
            Assert.Equal("a", File.ReadAllText(trg + "a.txt"));
            Assert.False(syncer.IsWorking);
        }

        [Fact]
        public void TypeTwoCopiesFilesWrittenInTheDateRangeIntoNewFolders()
        {
            // The target folder does not exist yet; type 2 creates it and any subfolders it needs.
            string src = Disk.NewDir(), trg = Disk.NewDir() + "out/";
            Disk.Write(src + "before.txt", "b", Old);
            Disk.Write(src + "inside.txt", "i", New);
            // Files written before the start or after the end are left out; a file stamped exactly
            // at the end bound is copied, so the end bound is inclusive.
            Disk.Write(src + "sub/inside.txt", "s", new DateTime(2020, 6, 30));
            Disk.Write(src + "sub/after.txt", "a", new DateTime(2020, 7, 1));
            ListItemCollection items = Disk.Pair(src, trg, 2);
            items[0].SyncSDate = new DateTime(2020, 6, 1);
            items[0].SyncEDate = new DateTime(2020, 6, 30);
            Syncer syncer = new Syncer();

            syncer.RunSync(items, false);

            Assert.Equal("i", File.ReadAllText(trg + "inside.txt"));
            Assert.Equal("s", File.ReadAllText(trg + "sub/inside.txt"));
            Assert.False(File.Exists(trg + "before.txt") || File.Exists(trg + "sub/after.txt"));
            Assert.Equal(0, syncer.CntSYE);

            // With SyncEDateToday set, the later file is copied on the second run, so the stored
            // end bound no longer limits the range.
            items[0].SyncEDateToday = true;
            syncer.RunSync(items, false);
            Assert.True(File.Exists(trg + "sub/after.txt"));
        }

        [Fact]
        public void StopEndsTheRunBeforeTheRestOfThePlan()
        {
            string src = Disk.NewDir(), trg = Disk.NewDir();
            for (int i = 0; i < 5; i++)
                Disk.Write(src + i + ".txt", "x", New);
            Syncer syncer = new Syncer();
            int updates = 0;
            // The handler stops the process on the second update, so the run ends with two files
            // copied while CntSYT still counts all five, and IsWorking is false.
            syncer.OnSyncUpdate += msg => { if (++updates == 2) syncer.StopProcess(); };

            syncer.RunSync(Disk.Pair(src, trg, 1), true);

            Assert.False(syncer.IsWorking);
            Assert.Equal(2, Directory.GetFiles(trg).Length);
            Assert.Equal(5, syncer.CntSYT);
        }
    }

    public class ProjectTests
    {
        [Fact]
        public void SavedProjectLoadsBackWithItsPairs()
        {
            string file = Disk.NewDir() + "p.xml";
            // After loading from null, AddItem reports false; loading an empty SyncProject element
            // gives it a project to add pairs to.
            ProjectLoder loader = new ProjectLoder();
            loader.LoadFromFile(null);
            Assert.False(loader.AddItem(new ListItem()));
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml("<SyncProject/>");
            loader.LoadFromXML(doc.DocumentElement);
            loader.AddItem(new ListItem { ItemName = "docs", SyncType = 2, DeleteAllow = true, IsSyncItem = CheckState.Unchecked });
            loader.AddItem(new ListItem { ItemName = "music" });
            // The project name is given at save time and comes back as ProjConfig.ProjectName,
            // with the pairs in order and their fields kept.
            Assert.True(loader.SaveToFile(file, "home"));

            ProjectLoder back = new ProjectLoder();
            back.LoadFromFile(file);

            Assert.Equal("home", back.SyncProj.ProjConfig.ProjectName);
            Assert.Equal(2, back.SyncProj.ListItems.Count);
            ListItem docs = back.SyncProj.ListItems[0];
            Assert.Equal("docs", docs.ItemName);
            Assert.Equal(2, docs.SyncType);
            Assert.True(docs.DeleteAllow);
            Assert.Equal(CheckState.Unchecked, docs.IsSyncItem);
            // DeleteItem(0) reports success and moves the remaining pair to index 0.
            Assert.True(back.DeleteItem(0));
            Assert.Equal("music", back.SyncProj.ListItems[0].ItemName);
        }

        [Fact]
        public void BadOrMissingFileGivesAnEmptyProject()
        {
            string dir = Disk.NewDir();
            // Truncated XML leaves ListItems null and a missing file leaves ProjConfig null;
            // neither load throws.
            File.WriteAllText(dir + "bad.xml", "<SyncProject><ListItem");
            ProjectLoder loader = new ProjectLoder();
            loader.LoadFromFile(dir + "bad.xml");
            Assert.Null(loader.SyncProj.ListItems);
            loader.LoadFromFile(dir + "missing.xml");
            Assert.Null(loader.SyncProj.ProjConfig);
        }

        [Fact]
        public void OrderUpAndDownMoveOneStepAndStopAtTheEnds()
        {
            ListItemCollection items = new ListItemCollection();
            foreach (string name in new[] { "a", "b", "c" })
                items.Add(new ListItem { ItemName = name });
            SyncProject project = new SyncProject { ListItems = items };

            // Trace from a,b,c: Up at the top and Down at the bottom return false; Down(0) gives
            // b,a,c, and Up(2) swaps the last two, giving b,c,a.
            Assert.False(project.OrderUP(0));
            Assert.False(project.OrderDN(2));
            Assert.True(project.OrderDN(0));
            Assert.True(project.OrderUP(2));
            Assert.Equal("bca", items[0].ItemName + items[1].ItemName + items[2].ItemName);
        }
    }
}
