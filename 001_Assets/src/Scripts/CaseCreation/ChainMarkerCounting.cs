using System;

namespace CaseCreation
{
    public partial class ChainMarker<T> where T : Enum
    {
        private bool isRoleThat(Func<Roles, bool> _condition) => data is Roles _role && _condition(_role);

        /// <summary>Whether this marker or one it came from is the role.</summary>
        public bool existsFrom(Roles _role) => existsFrom(_r => _r == _role);

        /// <summary>Whether this marker or one it came from is a role that satisfies the condition.</summary>
        public bool existsFrom(Func<Roles, bool> _condition) => isRoleThat(_condition) || (from.is_some && from.value.existsFrom(_condition));

        private int addIfOfClass(RoleClassifications _class, int _current) => addIfSatisfy(_r => _r.getClassificationFromRoleType() == _class, _current);

        private int addIfSatisfy(Func<Roles, bool> _condition, int _current) => isRoleThat(_condition) ? _current + 1 : _current;
    }
}
