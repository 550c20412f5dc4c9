using ValviNix.Edit;

using ValviNix.BBS.Enum;
using ValviNix.Skin;
using ValviNix.Skin.Enum;
using ValviNix.ErrorMessage;
using ValviNix.Browser;
using ValviNix.BBS.Components.Enum;


namespace ValviNix.BBS.Components
{
}
