/*
 * Checks the story scenes s1, s2 and story, and the xmlSave reader. Text is typed into numbered
 * fields, with field 1 holding an id. s1 stores text under that id and s2 reads it back, including
 * after a restart that keeps the save. The last test points Engine.DataPath at a fresh temp folder
 * and restores it in finally, so other tests still read the shipped files.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StoryTests
{
    [Fact]
    public void S1SavesAStoryByIdAndS2ShowsItAfterARestart()
    {
        Play.Start("s1");
        Play.Do("type 1 7", "type 2 洞穴深处");
        string screen = Play.Do("press 提交数据");
        Assert.Contains("(显示)", screen);                         // s2 opened
        Assert.Contains("剧情：洞穴深处", Play.Do("type 1 7", "press 显示"));
        // An id with nothing saved shows DefaultValue.
        Assert.Contains("剧情：DefaultValue", Play.Do("type 1 8", "press 显示"));
        Assert.Contains("(提交数据)", Play.Do("press 返回场景"));

        Play.Start("s2", keepSave: true);
        Assert.Contains("剧情：洞穴深处", Play.Do("type 1 7", "press 显示"));
    }

    [Fact]
    public void StoryShowsTheTextOfAnIdFromGamestoryXml()
    {
        Play.Start("story");
        Assert.Contains("勇者醒来时", Play.Do("type 1 1", "press 显示数据"));
        string unknown = Play.Do("type 1 99", "press 显示数据");
        // An unknown id shows none of the story text.
        Assert.DoesNotContain("勇者", unknown);
    }

    [Fact]
    public void CreateXmlWritesADefaultFileWhereNoneIsAndReadXmlReadsIt()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests-story-" + System.Guid.NewGuid());
        Directory.CreateDirectory(folder);
        string shipped = Engine.DataPath;
        Engine.DataPath = folder;
        try
        {
            Play.Start("story");
            var story = new GameObject("reader").AddComponent<xmlSave>();
            // With no file present, ReadXml returns an empty string.
            Assert.Equal(string.Empty, story.ReadXml("new.xml", "1"));
            story.CreateXml("new.xml");
            // CreateXml writes a default file, and its id 1 text is read back with a leading
            // comma.
            Assert.Equal(",sdsfgsg", story.ReadXml("new.xml", "1"));
            File.WriteAllText(Path.Combine(folder, "new.xml"), "<story><story_id id=\"1\"><story_txt>kept</story_txt></story_id></story>");
            story.CreateXml("new.xml");                                    // an existing file stays
            // The hand-written file was kept, so ReadXml gives its text with the same leading
            // comma.
            Assert.Equal(",kept", story.ReadXml("new.xml", "1"));
        }
        finally { Engine.DataPath = shipped; }
    }
}
