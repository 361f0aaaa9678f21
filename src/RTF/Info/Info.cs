/*
 * Holds the text fields and times of an info group. The reader creates a fresh instance at each
 * \info and passes it to ProcessInfo when that group closes, setting only the fields the group
 * contains.
 */
namespace Obmevel.Utils.RTF.Info
{
	/// <summary>
	/// Document information from the info group; fields the document lacks stay empty, times
	/// DateTime.MinValue.
	/// </summary>
	public class Info
	{
		/// <summary>
		/// Text fields start empty, so a handler can print any of them without a null check.
		/// </summary>
		private string _title = "";
		private string _subject = "";
		private string _author = "";
		private string _manager = "";
		private string _company = "";
		private string _operator = "";
		private string _category = "";
		private string _keywords = "";
		private string _comment = "";
		private string _docComment = "";
		/// <summary>
		/// Times keep the DateTime default unless the document has that time group; the reader
		/// stores DateTime.MinValue when the year is missing or not positive.
		/// </summary>
		private System.DateTime _creationTime;
		private System.DateTime _revisionTime;
		private System.DateTime _printTime;

		public string Title { get { return _title; } set { _title = value; } }
		public string Subject { get { return _subject; } set { _subject = value; } }
		public string Author { get { return _author; } set { _author = value; } }
		public string Manager { get { return _manager; } set { _manager = value; } }
		public string Company { get { return _company; } set { _company = value; } }
		public string Operator { get { return _operator; } set { _operator = value; } }
		public string Category { get { return _category; } set { _category = value; } }
		public string Keywords { get { return _keywords; } set { _keywords = value; } }
		public string Comment { get { return _comment; } set { _comment = value; } }
		public string DocComment { get { return _docComment; } set { _docComment = value; } }
		public System.DateTime CreationTime { get { return _creationTime; } set { _creationTime = value; } }
		public System.DateTime RevisionTime { get { return _revisionTime; } set { _revisionTime = value; } }
		public System.DateTime PrintTime { get { return _printTime; } set { _printTime = value; } }
	}
}
