/*
 * Plain container of public fields for one audiogram's stored data, with no behaviour; fields
 * start at null, zero or DateTime.MinValue.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;
using System.Data.OleDb;
using Zenrovio.Inspire.OfficeSystem.Interfaces;

namespace Zenrovio.Inspire.OfficeSystem.ProHear32
{
	public class AudiogramData
	{
		public AudiogramData()
		{}
		public int DataFmtCodeStd;
		public byte[] PublicData;
		public DateTime CreateDate;
		public DateTime LastModifiedDate;
		public string Description;
		public int ActionID;
		

	}
}
