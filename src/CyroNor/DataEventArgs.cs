/*
 * Event arguments holding one ExpandoObject, assigned unchanged by the constructor.
 */
using System;

namespace CyroNor
{
    public class DataEventArgs : EventArgs
    {
        public ExpandoObject Data;

        public DataEventArgs(ExpandoObject data)
        {
            Data = data;
        }
    }
}
