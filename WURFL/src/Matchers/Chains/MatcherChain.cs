using System.Collections.Generic;
using WURFL.Matchers.Core;
using WURFL.Request;

namespace WURFL.Matchers.Chains
{
	/// <summary>
	/// MatcherChains are strategy objects that can be put together with other MatcherChains to create complex matching strategies for the WURFLManager. Chains apply to an overall WURFL request either completely on OR not at all.
	/// </summary>
	internal class MatcherChain : IMatcher
	{
		private readonly IList<IMatcher> _registeredMatchers;

        public MatcherChain()
		{
			_registeredMatchers = new List<IMatcher>();
		}

        public virtual bool CanHandle(WURFLRequest request)
		{
			// this is a catch-all matcher unless overridden
			return true;
		}

        public virtual MatcherResponse Match(WURFLRequest request)
		{
			// First matcher whose CanHandle is true wins, so registration order sets priority.
			foreach (var matcher in _registeredMatchers)
			{
				if (matcher.CanHandle(request))
				{
					var result = matcher.Match(request);
					// The chosen matcher's result is returned even if generic; later matchers are
					// never tried.
					return result;
				}
			}
			// no suitable matcher.
			return new NoMatcherResponse();
		}

        public virtual IMatcher GetMatcher(WURFLRequest request)
        {
            foreach (IMatcher matcher in _registeredMatchers)
            {
                if (matcher.CanHandle(request))
                {
                    return matcher;
                }
            }
            return null;
        }

        /// <summary>
        /// No normalization at chain level; each matcher normalizes itself in Match.
        /// </summary>
        public virtual string Normalize(string userAgent)
		{
			return userAgent;
		}

		public virtual string Name
		{ 
			get { return "MatcherChain";}
		}

		public virtual string BucketMatcherName
		{
			get { return "MatcherChain"; }
		}

        public void Add(IMatcher matcher)
		{
			_registeredMatchers.Add(matcher);
		}

		public IList<IMatcher> GetMatchers()
		{
			return _registeredMatchers;
		}

        public void AddToBucket(WURFLRequest request, string deviceId)
		{
			// Unlike Match, every accepting matcher gets the entry, so one UA may land in several
			// buckets.
			foreach (IMatcher matcher in _registeredMatchers)
			{
				if (matcher.CanHandle(request))
				{
					matcher.AddToBucket(request, deviceId);
					// Don't break.
					// Ambiguous cases.
				}
			}
		}

		/// <summary>
		/// A chain holds no bucket of its own; callers must expect null.
		/// </summary>
		public IDictionary<string, string> Bucket { get { return null; } }
	}
}
