using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xunit;

namespace QSUI.Tests
{
    public class ProgramTests
    {
        static readonly string Output = typeof(ProgramTests).Assembly
            .GetCustomAttributes<AssemblyMetadataAttribute>()
            .Single(a => a.Key == "QSUIOutput").Value!.Replace('\\', Path.DirectorySeparatorChar);

        static readonly Assembly Program = Assembly.LoadFile(Path.GetFullPath(Path.Combine(Output, "QSUI.exe")));

        [Fact]
        public void StartupWindowIsCompiledIntoTheProgram()
        {
            using var stream = Program.GetManifestResourceStream("QSUI.g.resources");
            Assert.NotNull(stream);
            using var reader = new ResourceReader(stream!);
            var names = reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToList();
            Assert.Contains("window1.baml", names);
        }
    }
}
