/*
 * Immutable record of a stored item with its data bytes, description, creation date, side and user
 * initials, all set once by the constructor. FullDescription joins the short date, in the current
 * culture's format, to the description. For example, a description "Left" created on a given day
 * reads "<short date> - Left". Data returns the array that was passed in, not a copy.
 */
using System;

namespace Zenrovio.Inspire.OfficeSystem
{
	/// <summary>
	/// Summary description for OfficeSystemThreeShape.
	/// </summary>
	public class OfficeSystemThreeShape
	{
    private byte[] _data;
    private string _description;
    private DateTime _createDate;
    private OfficeSystemSide _side;
    private string _userInitials;

		public OfficeSystemThreeShape(DateTime createDate, string description, byte[] data, OfficeSystemSide side, string userInitials)
		{
      _createDate = createDate;
      _description = description;
      _data = data;
      _side = side;
      _userInitials = userInitials;
		}

    public DateTime CreateDate
    {
      get { return _createDate; }
    }

    public byte[] Data 
    {
      get { return _data; }
    }

    public string Description
    {
      get { return _description; }
    }

    public string FullDescription
    {
      get { return _createDate.ToShortDateString() + " - " + _description; }
    }

    public OfficeSystemSide Side
    {
      get { return _side; }
    }

    public string UserInitials
    {
      get { return _userInitials; } 
    }
	}
}
