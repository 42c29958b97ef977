/*
 * Pairs saved data with the Application.version value current when the wrapper is constructed.
 */
using System;

namespace GaldeRex.Save
{
    [Serializable]
    public struct SaveFile<T>
    {
        public string version;
        public T data;

        public SaveFile(T _data)
        {
            this.data = _data;
            this.version = UnityEngine.Application.version;
        }
    }
}
