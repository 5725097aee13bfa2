/*
 * Wraps ComponentLocatorBase, passing each constructor's arguments to the matching base
 * constructor unchanged.
 */
using System;

namespace ellevo.acquire
{
    // Deprecated Class, but kept for backwards compatibility


    [Obsolete("Better use a dedicated constructor", true)]
    public class ComponentLocator: ComponentLocatorBase
    { 

        /// <summary>
        /// Because Obsolete is marked as an error, calling any of these constructors fails
        /// compilation instead of just warning.
        /// </summary>
        public ComponentLocator() : base() { }


        public ComponentLocator(int baselist) : base(baselist) { }

        public ComponentLocator(int baselist, string pathToSearchBase) : base(baselist,pathToSearchBase) { }


       
        
    }
}
