// Stand-in for the maker's CytaLin.Commons library, which no registry serves: only the logger
// interface that the bug reporter calls. Callers of the library hand in their own logger.
using System;

namespace CytaLin.Commons.Interfaces
{
    public interface ICytaLin
    {
        void Debug(Exception exception);
        void Info(string message);
        void Error(string message, Exception exception);
        void Error(Exception exception);
    }
}
