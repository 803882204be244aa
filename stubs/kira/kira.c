/* Stand-in for the host app's native plugin "kira": the launcher calls EventInit at start,
   and outside the host app there is nothing for it to hook up. */
void EventInit(void)
{
}
