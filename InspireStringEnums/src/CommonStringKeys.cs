namespace InspireStringEnums
{
    /// <summary>
    /// Keys of a group of Inspire strings; each member has the value of the InspireStringKeys member of the same name.
    /// The member name is the key looked up in the translation data, so a renamed member
    /// finds a different string.
    /// </summary>
    public enum CommonStringKeys
    {
        CANCEL = (int)InspireStringKeys.CANCEL,
        NO = (int)InspireStringKeys.NO,
        YES = (int)InspireStringKeys.YES,
    }
}
