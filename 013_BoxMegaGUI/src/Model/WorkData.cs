/*
 * Holds two independent FIFO queues of path strings, one for directories and one for files. Each
 * queue has its own lock object, so work on one queue never waits on the other. Callers enqueue
 * with the Add methods, take items in arrival order with the Pop methods, and read counts or
 * snapshot arrays. Reset empties both queues, taking one lock at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BoxMegaGUI.Model
{
    public class WorkData
    {
        //======================================================================================
        // [멤버 변수]
        //======================================================================================
        private object _lockDirs = new object();
        private Queue<string> _dirs = new Queue<string>();

        private object _lockFiles = new object();
        private Queue<string> _files = new Queue<string>();


        //======================================================================================
        // [Interface Method]
        //======================================================================================
        public void Reset()
        {
            lock (_lockDirs)
            {
                _dirs.Clear();
            }

            lock (_lockFiles)
            {
                _files.Clear();
            }
        }

        /// <summary>
        /// Returns the size after enqueuing, for example 3 when the queue already held 2.
        /// </summary>
        public int AddDir(string dir)
        {
            int count = 0;
            lock (_lockDirs)
            {
                _dirs.Enqueue(dir);
                count = _dirs.Count();
            }
            return count;
        }

        /// <summary>
        /// Dequeue throws InvalidOperationException on an empty queue; the string.Empty starting
        /// value is never returned.
        /// </summary>
        public string PopDir()
        {
            string dir = string.Empty;
            lock (_lockDirs)
            {
                dir = _dirs.Dequeue();
            }
            return dir;
        }

        public int GetDirCount()
        {
            int count = 0;
            lock (_lockDirs)
            {
                count = _dirs.Count();
            }
            return count;
        }

        /// <summary>
        /// Returns a copy in dequeue order, so later queue changes do not affect the array.
        /// </summary>
        public string[] GetDirArray()
        {
            string[] dirs = null;
            lock (_lockDirs)
            {
                dirs = _dirs.ToArray();
            }
            return dirs;
        }

        public int AddFile(string file)
        {
            int count = 0;
            lock (_lockFiles)
            {
                _files.Enqueue(file);
                count = _files.Count();
            }
            return count;
        }

        public string PopFile()
        {
            string file = string.Empty;
            lock (_lockFiles)
            {
                // Same rule as PopDir: throws InvalidOperationException when no file is queued.
                file = _files.Dequeue();
            }
            return file;
        }

        public int GetFileCount()
        {
            int count = 0;
            lock (_lockFiles)
            {
                count = _files.Count();
            }
            return count;
        }

        public string[] GetFileArray()
        {
            string[] files = null;
            lock (_lockFiles)
            {
                files = _files.ToArray();
            }
            return files;
        }


    }
}
