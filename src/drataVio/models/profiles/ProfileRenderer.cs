/*
 * Visitor that runs one callback per profile kind. Callers set it up fluently, e.g. new
 * ProfileRenderer().User(u => ...).Group(g => ...), then call Render. Render asks the profile to
 * Accept this view, and the profile calls back the Visit overload for its own kind, which runs the
 * stored callback. Each setter replaces one callback and returns the same instance. A kind left
 * unset keeps a default callback that throws NotImplementedException, so every kind a caller may
 * pass needs a callback.
 */
using System;

namespace drataVio.models.profiles
{
        public class ProfileRenderer : IProfileView
        {
                public delegate void UserProfileRenderer(IUserProfile profile);
                public delegate void NpcProfileRenderer(INpcProfile profile);
                public delegate void GroupProfileRenderer(IGroupProfile profile);
                public delegate void AdminProfileRenderer(IAdminProfile profile);

                private UserProfileRenderer _userRenderer = (u) => {
                        throw new NotImplementedException();
                };
                private NpcProfileRenderer _npcRenderer = (n) => {
                        throw new NotImplementedException();
                };
                private GroupProfileRenderer _groupRenderer = (g) => {
                        throw new NotImplementedException();
                };
                private AdminProfileRenderer _adminRenderer = (a) => {
                        throw new NotImplementedException();
                };

                public ProfileRenderer User(UserProfileRenderer renderer) {
                        _userRenderer = renderer;
                        return this;
                }
                public ProfileRenderer Npc(NpcProfileRenderer renderer) {
                        _npcRenderer = renderer;
                        return this;
                }
                public ProfileRenderer Group(GroupProfileRenderer renderer) {
                        _groupRenderer = renderer;
                        return this;
                }
                public ProfileRenderer Admin(AdminProfileRenderer renderer) {
                        _adminRenderer = renderer;
                        return this;
                }

                /// <summary>
                /// Dispatch is double: Accept picks the Visit overload, so Render needs no type
                /// checks of its own.
                /// </summary>
                public void Render(IProfile profile) {
                        profile.Accept(this);
                }

                public void Visit(IUserProfile profile) {
                        _userRenderer(profile);
                }

                public void Visit(INpcProfile profile) {
                        _npcRenderer(profile);
                }

                public void Visit(IGroupProfile profile) {
                        _groupRenderer(profile);
                }

                public void Visit(IAdminProfile profile) {
                        _adminRenderer(profile);
                }
        }
}
