/*
 * Drives the plugin through GameHost with text commands and checks what it prints and the files it
 * saves. HostFixture builds one host for the whole class, and every test reuses it, so plugin and
 * host state carry over between tests. For this reason each test first loads a world under its own
 * name. Run captures the output of one call, one frame per command, and Sizes keeps only the size
 * lines.
 */
using System;
using System.IO;
using System.Linq;
using HarmonyLib;
using Host;
using UnityEngine;
using Xunit;

namespace StackSizes.Tests
{
    /// <summary>
    /// Starts the plugin once for all tests, since its state and its patches are static.
    /// </summary>
    public class HostFixture
    {
        public readonly GameHost Host;
        public readonly string StartOutput;

        public HostFixture()
        {
            // Set before the host is built, because its constructor already runs the plugin's
            // Awake; SizesFile later reads the saved files from under this folder.
            Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
            var output = new StringWriter();
            // Captures the plugin's start-up log for the first test.
            Console.SetOut(output);
            Host = new GameHost();
            StartOutput = output.ToString();
        }
    }

    public class JobTests : IClassFixture<HostFixture>
    {
        private readonly HostFixture fixture;

        public JobTests(HostFixture fixture)
        {
            this.fixture = fixture;
        }

        private string[] Run(params string[] commands)
        {
            var output = new StringWriter();
            Console.SetOut(output);
            foreach (string command in commands)
            {
                fixture.Host.RunFrame(command);
            }
            return output.ToString().Split(Environment.NewLine);
        }

        private string[] Sizes(params string[] commands)
        {
            // GameHost prints this line once per frame while an inserter is aimed, before the
            // plugin's OnGUI runs, so a change made in OnGUI shows one frame later.
            return Run(commands).Where(line => line.StartsWith("inserter ")).ToArray();
        }

        private static string SizesFile(string world)
        {
            return Path.Combine(Application.persistentDataPath, "StackSizes", world, "stackSizes.txt");
        }

        [Fact]
        public void StartLogsAppliesPatchesAndLoadsPicture()
        {
            Assert.Contains("[Info: StackSizes] PluginName: StackSizes, VersionString: 1.0.0 is loading...", fixture.StartOutput);
            Assert.Contains("[Info: StackSizes] PluginName: StackSizes, VersionString: 1.0.0 is loaded.", fixture.StartOutput);
            var patched = Harmony.GetAllPatchedMethods().Select(method => method.Name).OrderBy(name => name, StringComparer.Ordinal);
            // Ordinal order puts get_maxStackSize last, since lowercase letters sort after
            // capitals.
            Assert.Equal(new[] { "LoadFileData", "ProcessInput", "SaveToFile", "get_maxStackSize" }, patched);
            Assert.Equal(200, StackSizesGUI.StackSizesGUI.backgroundImage.width);
        }

        [Fact]
        public void AimingAtStackInserterShowsBoxUntilAimIsLost()
        {
            Assert.Contains("text field: 10", Run("load box", "aim 21"));
            Assert.DoesNotContain(Run("aim none"), line => line.StartsWith("text field"));
        }

        [Fact]
        public void CtrlAndShiftWheelChangeOnlyStackInserters()
        {
            // Aiming at 31 shows the stack default of 10; ctrl then gives 11 and shift 111, so the
            // test expects steps of 1 and 100. Plain inserter 32 stays at 1.
            var sizes = Sizes("load wheel", "aim 31", "scroll 0.1 ctrl", "scroll 0.1 shift", "aim 32 plain", "scroll 0.1 ctrl");
            Assert.Equal(new[] { "inserter 31 max stack size 10", "inserter 31 max stack size 11", "inserter 31 max stack size 111", "inserter 32 max stack size 1", "inserter 32 max stack size 1" }, sizes);
        }

        [Fact]
        public void StackSizeNeverGoesBelowOne()
        {
            // Shift down from 10 would reach -90 and ctrl down from 1 would reach 0; both are
            // expected to stop at 1.
            var sizes = Sizes("load floor", "aim 41", "scroll -0.1 shift", "scroll -0.1 ctrl");
            Assert.Equal(new[] { "inserter 41 max stack size 10", "inserter 41 max stack size 1", "inserter 41 max stack size 1" }, sizes);
        }

        [Fact]
        public void TypedSizeIsSteppedAndTextThatIsNoNumberIsRefused()
        {
            // The type 50 frame still prints 10, because the line is written before OnGUI reads
            // the text. Ctrl then steps 50 to 51, and abc leaves 51 and logs the error.
            var lines = Run("load typing", "aim 51", "type 50", "scroll 0.1 ctrl", "type abc", "scroll 0.1 ctrl");
            Assert.Contains("Error: Failed to parse current stack size limit as an integer.", lines);
            Assert.Equal(new[] { "inserter 51 max stack size 10", "inserter 51 max stack size 10", "inserter 51 max stack size 51", "inserter 51 max stack size 51", "inserter 51 max stack size 51" }, lines.Where(line => line.StartsWith("inserter ")));
        }

        [Fact]
        public void WheelMovesToolbarOnlyWhileBoxIsHidden()
        {
            // Stack inserter 61 shows the box, so the wheel must not reach the toolbar; after aim
            // none, the same wheel moves it.
            Assert.DoesNotContain(Run("load toolbar", "aim 61", "scroll 0.1"), line => line.StartsWith("toolbar slot"));
            Assert.Contains(Run("aim none", "scroll 0.1"), line => line.StartsWith("toolbar slot"));
        }

        [Fact]
        public void SavedSizesComeBackWithTheirWorld()
        {
            Run("load saved", "aim 71", "scroll 0.1 ctrl", "save");
            // One id|size line per inserter, with 71 raised from 10 to 11.
            Assert.Equal(new[] { "71|11" }, File.ReadAllLines(SizesFile("saved")));
            // Loading another world in between makes the 11 come from the file.
            Assert.Equal(new[] { "inserter 71 max stack size 11" }, Sizes("load other", "load saved", "aim 71"));
        }

        [Fact]
        public void LoadSkipsLinesWithoutExactlyOneBar()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SizesFile("lines")));
            File.WriteAllLines(SizesFile("lines"), new[] { "81|30", "82", "83|5|6" });
            // Only 81|30 has exactly one bar; 82 and 83|5|6 keep the default of 10.
            var sizes = Sizes("load lines", "aim 81", "aim 82", "aim 83");
            Assert.Equal(new[] { "inserter 81 max stack size 30", "inserter 82 max stack size 10", "inserter 83 max stack size 10" }, sizes);
        }

        [Fact]
        public void LoadingAWorldDropsTheSizesOfTheWorldBefore()
        {
            // After load second, 91 must show the default 10 again, and the save of second must
            // not write it.
            var sizes = Sizes("load first", "aim 91", "scroll 0.1 ctrl", "load second", "aim 91", "save");
            Assert.Equal("inserter 91 max stack size 10", sizes.Last());
            Assert.DoesNotContain(File.ReadAllLines(SizesFile("second")), line => line.StartsWith("91|"));
        }
    }
}
