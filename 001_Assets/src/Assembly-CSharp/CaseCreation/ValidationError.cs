/*
 * Holds one suspect-list validation message, optionally tied to the role it concerns; the
 * constructor without a role leaves related_to as an empty Maybe.
 */
using GaldeRex.Maybe;

namespace CaseCreation
{
    public class ValidationError
    {
        public System.String error;
        public Maybe<Roles> related_to = new Maybe<Roles>();

        public ValidationError(System.String _error)
        {
            this.error = _error;
        }

        public ValidationError(System.String _error, Roles _role)
        {
            var _errorCopy = _error;
            var _related_toCopy = _role.maybe();
            this.error = _errorCopy;
            this.related_to = _related_toCopy;
        }
    }
}
