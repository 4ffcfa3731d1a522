using System;
using System.Collections.Generic;

namespace SELLEVIK.Zenbevan.Core
{
	/// <summary>
	/// @~English Information of the serialization target class.
	/// </summary>
	internal struct CpSerializeInfo
	{
		/// <summary>
		/// @~English Type information of the serialization target class.
		/// </summary>
		public Type DataType;

		/// <summary>
		/// @~English List of information target field serialization target class.
		/// </summary>
		public List<CpFieldInfo> FieldList;
	}
}
