


namespace ValviNix.BBS.Components
{
}
