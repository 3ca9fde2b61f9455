/*
 * Wraps a module opened with LoadLibraryExW as a data file and offers resource lookups on it. Each
 * lookup turns a Win32 failure (a null result, or a size of zero) into a Win32Exception carrying
 * GetLastError. The handle is set by the constructor and released by Dispose, so callers find,
 * load and size a resource before disposing.
 */
using System;
using System.ComponentModel;

namespace Jallador
{
    internal class Library : IDisposable
    {
        /// <summary>
        /// Null after Free; every lookup passes it to the Win32 calls as the module to search.
        /// </summary>
        private unsafe HINSTANCE__* m_handle;

        /// <summary>
        /// Opens the file as a data file, so its resources can be read without running it.
        /// </summary>
        public unsafe Library(string fileName)
        {
            fixed (char* name = fileName)
            {
                // 2 is LOAD_LIBRARY_AS_DATAFILE.
                m_handle = Module1.LoadLibraryExW(name, null, 2u);
            }
            if (null == m_handle)
                throw new Win32Exception((int)Module1.GetLastError());
        }

        private unsafe void Free()
        {
            if (null != m_handle)
            {
                Module1.FreeLibrary(m_handle);
                // Clearing the handle makes a repeated Free or Dispose do nothing.
                m_handle = null;
            }
        }

        public unsafe HRSRC__* FindResourceW(char* name, char* type)
        {
            HRSRC__* result = Module1.FindResourceW(m_handle, name, type);

            if (null == result)
                throw new Win32Exception((int)Module1.GetLastError());

            return result;
        }

        public unsafe HRSRC__* FindManifestResource()
        {
            // The integers cast to char* are numeric resource IDs, not string pointers. Name 1 of
            // type 24 is tried first, and name 2 only when name 1 is absent.
            HRSRC__* result = Module1.FindResourceW(m_handle, (char*)1, (char*)24);

            if (null == result)
                result = Module1.FindResourceW(m_handle, (char*)2, (char*)24);

            if (null == result)
                throw new Win32Exception((int)Module1.GetLastError());

            return result;
        }

        public unsafe void* LoadResource(HRSRC__* resource)
        {
            void* res = Module1.LoadResource(m_handle, resource);

            if (null == res)
                throw new Win32Exception((int)Module1.GetLastError());

            return res;
        }

        public unsafe uint SizeofResource(HRSRC__* resource)
        {
            uint sizeofResource = Module1.SizeofResource(m_handle, resource);

            // A size of zero counts as failure, so an empty resource raises instead of returning
            // 0.
            if (0u == sizeofResource)
                throw new Win32Exception((int)Module1.GetLastError());

            return sizeofResource;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                Free();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
