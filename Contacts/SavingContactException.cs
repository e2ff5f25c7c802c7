/*
 * Defines a serializable exception for failed contact saves that carries a
 * ReasonOfFailingSavingContact code alongside the usual message and inner exception. Constructors
 * that take no reason leave it Unknown. The serialization constructor and GetObjectData round-trip
 * the reason under the "Reason" key, so both must use the same name.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Pelridex.Contacts
{
	public enum ReasonOfFailingSavingContact
	{
		/// <summary>
		/// ContactExists is pinned to 0, so the following members number upward from it, ending
		/// with Unknown at 6.
		/// </summary>
		ContactExists = 0,
		DuplicatedSection,
		SavingFieldFails,
		ContactNameEmpty,
		DatabaseError,
		InternalAlgorithm,
		Unknown
	}

	[Serializable]
	public class SavingContactException : Exception
	{
		private ReasonOfFailingSavingContact reason = ReasonOfFailingSavingContact.Unknown;

		public SavingContactException()
		{ }

		public SavingContactException(string message) : base(message) { }

		public SavingContactException(string message, Exception exception) : base(message, exception) { }

		public SavingContactException(ReasonOfFailingSavingContact reason)
		{
			this.reason = reason;
		}

		public ReasonOfFailingSavingContact Reason
		{
			get
			{
				return this.reason;
			}
		}

		public SavingContactException(string message, ReasonOfFailingSavingContact reason) : base(message)
		{
			this.reason = reason;
		}

		/// <summary>
		/// Passes an empty message with the inner exception, so the reason code carries the
		/// meaning.
		/// </summary>
		public SavingContactException(Exception innerException, ReasonOfFailingSavingContact reason) : base(string.Empty, innerException)
		{
			this.reason = reason;
		}

		/// <summary>
		/// Restores the Reason that GetObjectData wrote.
		/// </summary>
		protected SavingContactException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			this.reason = (ReasonOfFailingSavingContact)info.GetValue("Reason", typeof(ReasonOfFailingSavingContact));
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("Reason", this.reason);
		}
	}
}
