/*
 * Checks the built QSUI program against the window's source text. The executable is loaded from
 * the build output folder named by the "QSUIOutput" assembly metadata, and regular expressions
 * pull keys and file names out of the window code. Each test compares those against the build:
 * compiled XAML, localized strings, embedded pictures and the help page.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using Xunit;

namespace QSUI.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Single throws if the metadata key is missing or repeated. Backslashes are converted so
        /// the path also resolves on non-Windows systems.
        /// </summary>
        static readonly string Output = typeof(ProgramTests).Assembly
            .GetCustomAttributes<AssemblyMetadataAttribute>()
            .Single(a => a.Key == "QSUIOutput").Value!.Replace('\\', Path.DirectorySeparatorChar);

        /// <summary>
        /// Assembly.LoadFile needs an absolute path, so the combined path is made full first.
        /// </summary>
        static readonly Assembly Program = Assembly.LoadFile(Path.GetFullPath(Path.Combine(Output, "QSUI.exe")));

        // The window's code, read as text: its keys and file names are checked against the build.
        static readonly string WindowCode = File.ReadAllText(Path.Combine(Output, "..", "..", "..", "window1.xaml.cs"));

        /// <summary>
        /// Returns capture group 1 of every match with duplicates dropped, so a key looked up twice
        /// is checked once.
        /// </summary>
        static string[] Matches(string pattern) =>
            Regex.Matches(WindowCode, pattern).Select(m => m.Groups[1].Value).Distinct().ToArray();

        [Fact]
        public void StartupWindowIsCompiledIntoTheProgram()
        {
            using var stream = Program.GetManifestResourceStream("QSUI.g.resources");
            Assert.NotNull(stream);
            using var reader = new ResourceReader(stream!);
            var names = reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToList();
            Assert.Contains("window1.baml", names);
        }

        [Fact]
        public void EveryStringTheWindowLooksUpHasText()
        {
            var strings = new ResourceManager("QSUI.Resource1", Program);
            var keys = Matches(@"LocRM\.GetString\(""(\w+)""\)");
            // Without this check, an empty match list would let Assert.All pass without testing
            // anything.
            Assert.NotEmpty(keys);
            Assert.All(keys, key => Assert.False(string.IsNullOrWhiteSpace(strings.GetString(key)), key));

            // SetStatus tells the links apart by their labels.
            var labels = Matches(@"ButtonList\[[^\]]*\] = LocRM\.GetString\(""(\w+)""\)")
                .Select(key => strings.GetString(key)).ToList();
            Assert.NotEmpty(labels);
            // If two keys gave the same text, there would be three labels but only two distinct
            // ones, and the test would fail.
            Assert.Equal(labels.Count, labels.Distinct().Count());
        }

        [Fact]
        public void EveryCategoryPictureIsEmbeddedUnderTheNameMyGetResourceBuilds()
        {
            var list = Regex.Match(WindowCode, @"ImageList = new string\[MaxLeftSideButtons\] \{([^}]*)\}").Groups[1].Value;
            var pictures = Regex.Matches(list, @"""([^""]+)""").Select(m => m.Groups[1].Value).ToList();
            // The initializer must list exactly three picture file names.
            Assert.Equal(3, pictures.Count);
            foreach (var picture in pictures)
            {
                // The manifest name is "QSUI." followed by the file name.
                using var stream = Program.GetManifestResourceStream("QSUI." + picture);
                Assert.NotNull(stream);
                var signature = new byte[8];
                stream!.ReadExactly(signature);
                // The first eight bytes must be the PNG file signature.
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, signature);
            }
        }

        [Fact]
        public void F1FindsTheDefaultLanguageHelpPageBesideTheProgram()
        {
            Assert.True(File.Exists(Path.Combine(Output, "help", "ENG", "index.htm")));
        }
    }
}
