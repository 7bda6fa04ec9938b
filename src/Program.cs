using System;
using System.IO;
using System.Threading;

namespace MultiThreadedSearch {
  //This class describes the builder object that is created for each individual thread.
  //This object is where each thread will describe which range of bytes it will be valid
  //to read in, the beginning of that range is called the lowerBound_line and the end is
  //called upperBound_line. The class requires the filepath.
  class Program {
    //The entry point splits the lines of big.txt into one range for each of the worker
    //threads, starts the threads and waits for them all.
    static void Main() {
      int threadCount = 4;
      int lineCount = File.ReadAllLines("big.txt").Length;
      Thread[] threads = new Thread[threadCount];
      for (int t = 0; t < threadCount; t++) {
        // The range holds lines first to last, counted from 1, and may be empty; the bounds sit
        // just outside it because checkBounds excludes both ends.
        int first = lineCount * t / threadCount + 1;
        int last = lineCount * (t + 1) / threadCount;
        ThreadReader reader = new ThreadReader("big.txt", first);
        reader.lowerBound_line = first - 1;
        reader.upperBound_line = last + 1;
        reader.lineNumber = first - 1;
        threads[t] = new Thread(() => {
          string line;
          while ((line = reader.GetFileStream()) != null && !reader.checkBounds()) {
            Console.WriteLine(reader.getLineNumber() + ": " + line);
          }
        });
        threads[t].Start();
      }
      foreach (Thread thread in threads) {
        thread.Join();
      }
    }

    class ThreadReader {
      //Since each thread has a range of bytes it will preform the operations on
      //data must be output with respect to these bounds
      public long upperBound_line;
      public long lowerBound_line;
      public long lineNumber;

      //Public int startIndex and private filepath are used to access the respective
      //class attributes from outside the class. This is done so that no thread that
      //creates this reader object may change the starting index or the filepth
      //after declaration. This is important so that we avoid hard to debug logic
      //errors and is good programing practice.
      public int startIndex { get; }
      protected string filepath { get; }

      //The constructor sets the filepath and the starting index, which stay fixed afterwards.
      public ThreadReader(string filepath, int startIndex) {
        this.filepath = filepath;
        this.startIndex = startIndex;
      }

      //The intention of the lowerIncrement function is to increase the lower bound
      //in the case of equations that wrap across the bounds.
      public void lowerIncrement(long bytes) {
        // A negative count is reported and ignored, leaving the bound unchanged.
        if (bytes < 0) {
          Console.WriteLine("Error lowerIncrementing Bounds: Number of bytes less than 0");
        }
        else {
          lowerBound_line += bytes;
        }
      }

      //This function increments the lineNumber, it is called when the line that CheckEquations()
      //reads has been completely checked for equations. CheckEquations must break if this
      //variable is greater than the upperBound_line
      public void lineIncrement() {
        // No lock is taken here, unlike GetFileStream and checkBounds.
        lineNumber++;
      }
      //This function returns the line number that has been checked.
      public long getLineNumber() {
        return lineNumber;
      }

      //This function returns the lower bound of the thread.
      public long getLowerBound() {
        return lowerBound_line;
      }

      //This function returns the upper bound of the thread.
      public long getUpperBound() {
        return upperBound_line;
      }

      //This function is used do determine of the current line number has surpased the
      //boundary of the worker thread. Since this function is sychronised, this should only
      //ever be called by threads, when they are trying to exit.
      public bool checkBounds() {
        // This locks the reader object itself, so it only serialises calls made on this same
        // instance.
        lock(this) {
          // Bounds are exclusive on both ends: with lower 10 and upper 20, lines 11 to 19 count as
          // inside and 10 or 20 return true.
          if (lineNumber <= lowerBound_line || lineNumber >= upperBound_line) {
            return true;
          }
          else {
            return false;
          }
        }
      }

      //This function acquires a lock on the shared Stremreader object, this allows the thread
      //to get the next line, and increases the lineNumber. Since this is a synchronised funtion
      //it should be called to access and increase the lineNumber. It is performed in this way
      //to avoid deadlock
      public string GetFileStream() {
        lock(this) {
            using (StreamReader SReader = new StreamReader(filepath)) {
          SReader.DiscardBufferedData();
          // Each call opens a new reader at the file's start and skips lineNumber lines, so
          // fetching line n costs n reads and a full pass over a file is quadratic.
          for (int i = 0; i < lineNumber; i++) {
            SReader.ReadLine();
          }
            string out_line = SReader.ReadLine();
            // The count advances even when ReadLine returned null at end of file, so callers must
            // check for null rather than rely on lineNumber.
            lineNumber++;
          return out_line;
            }
        }
      }
    }
  }
}
