/*
 * Plain holder for a promotion's name, start and end times, and detail text.
 */
using System;

public class PromotionItem
{
    public string name;
    public DateTime startTime;
    public DateTime endTime;
    public string detail;
}
