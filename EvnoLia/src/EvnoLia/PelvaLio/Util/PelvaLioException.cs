/*
 * Declares two exception types derived from ApplicationException that add no members, so callers
 * tell them apart by type alone.
 */
using System;

namespace EvnoLia.PelvaLio.Util
{
    public class PelvaLioException : System.ApplicationException
    {
        public PelvaLioException() : base() { }
        public PelvaLioException(string erro) : base(erro) { }
    }

    public class PelvaLioServerException : System.ApplicationException
    {
        public PelvaLioServerException() : base() { }
        public PelvaLioServerException(string erro) : base(erro) { }
    }
}
