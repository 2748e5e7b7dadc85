/*
 * Shared holder for the chosen date source and the custom date.
 */
using System;

public class AnnouncementDateData
{
	public AnnouncementDateType announcementDateType;
	public DateTime announcementCustomDate = new DateTime(1990, 1, 1);
}
