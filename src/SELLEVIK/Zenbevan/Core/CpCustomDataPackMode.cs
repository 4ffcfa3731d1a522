using System;

namespace SELLEVIK.Zenbevan.Core
{
	/// <summary>
	/// @~English Serialization format used by the packer.
	/// </summary>
	public enum CpCustomDataPackMode
	{
		/// <summary>
		/// @~English Raw binary.
		/// </summary>
		Raw = 0,

		/// <summary>
		/// @~English Array format.
		/// </summary>
		Array = 1,

		/// <summary>
		/// @~English Key-value format.
		/// </summary>
		Map = 2,
	}
}
