/*
 * Visitor that maps a profile to a value of type T according to its kind. It is set up like
 * ProfileRenderer, with fluent User, Npc, Group and Admin setters that each replace one selector
 * and return this instance. Select calls profile.Accept, and the profile calls the Visit overload
 * for its kind. That Visit stores the selector's result in _selected, which Select then returns.
 * Unset selectors throw NotImplementedException. Example: with .User(u => u.name).Npc(n => "npc"),
 * Select on a user profile returns that user's name.
 */
using System;

namespace drataVio.models.profiles
{
        public class ProfileSelector<T> : IProfileView
        {
                public delegate T UserProfileSelector(IUserProfile profile);
                public delegate T NpcProfileSelector(INpcProfile profile);
                public delegate T GroupProfileSelector(IGroupProfile profile);
                public delegate T AdminProfileSelector(IAdminProfile profile);

                /// <summary>
                /// Carries the result from Visit back to Select and keeps the last selected value
                /// between calls.
                /// </summary>
                private T _selected;
                private UserProfileSelector _userSelector = (u) => {
                        throw new NotImplementedException();
                };
                private NpcProfileSelector _npcSelector = (n) => {
                        throw new NotImplementedException();
                };
                private GroupProfileSelector _groupSelector = (g) => {
                        throw new NotImplementedException();
                };
                private AdminProfileSelector _adminSelector = (a) => {
                        throw new NotImplementedException();
                };

                public ProfileSelector<T> User(UserProfileSelector selector) {
                        _userSelector = selector;
                        return this;
                }
                public ProfileSelector<T> Npc(NpcProfileSelector selector) {
                        _npcSelector = selector;
                        return this;
                }
                public ProfileSelector<T> Group(GroupProfileSelector selector) {
                        _groupSelector = selector;
                        return this;
                }
                public ProfileSelector<T> Admin(AdminProfileSelector selector) {
                        _adminSelector = selector;
                        return this;
                }

                public T Select (IProfile profile) {
                        profile.Accept(this);
                        return _selected;
                }

                public void Visit(IUserProfile profile) {
                        _selected = _userSelector(profile);
                }

                public void Visit(INpcProfile profile) {
                        _selected = _npcSelector(profile);
                }

                public void Visit(IGroupProfile profile) {
                        _selected = _groupSelector(profile);
                }

                public void Visit(IAdminProfile profile) {
                        _selected = _adminSelector(profile);
                }
        }
}
