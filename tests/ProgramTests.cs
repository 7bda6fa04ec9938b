/*
 * Runs the program's entry point against a temporary big.txt and checks what it prints. Run
 * redirects the working directory and console, then restores both in finally, even if Main throws.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace MultiThreadedSearch.Tests {
  public class ProgramTests {
    //Runs the program's own Main in a temporary folder whose big.txt holds the given lines,
    //and returns what it printed, one entry for each line.
    static string[] Run(string text) {
      string folder = Directory.CreateTempSubdirectory().FullName;
      File.WriteAllText(Path.Combine(folder, "big.txt"), text);
      string oldFolder = Directory.GetCurrentDirectory();
      TextWriter oldOut = Console.Out;
      StringWriter output = new StringWriter();
      try {
        Directory.SetCurrentDirectory(folder);
        Console.SetOut(output);
        // Passing null for the arguments only works if Main takes no parameters.
        Assembly.Load("MultiThreadedSearch").EntryPoint.Invoke(null, null);
      }
      finally {
        Console.SetOut(oldOut);
        Directory.SetCurrentDirectory(oldFolder);
        Directory.Delete(folder, true);
      }
      // Dropping empty entries still keeps the blank input line, because it prints as "4: ".
      return output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
    }

    [Fact]
    public void EveryLineIsPrintedOnceUnderItsNumber() {
      string[] lines = { "alpha", "beta", "gamma", "", "delta", "epsilon", "zeta", "eta", "theta", "iota" };
      string[] printed = Run(string.Join("\n", lines) + "\n");
      // The numbers start at 1, so "" at index 3 becomes "4: ".
      string[] expected = lines.Select((line, i) => (i + 1) + ": " + line).ToArray();
      // Both sides are sorted, so the order in which lines are printed does not matter.
      Assert.Equal(expected.OrderBy(l => l), printed.OrderBy(l => l));
    }

    [Fact]
    public void EmptyFilePrintsNothing() {
      Assert.Empty(Run(""));
    }
  }
}
