/*
 * Keeps validation errors for data-annotated models and reports them through INotifyDataErrorInfo
 * under keys of the form prefix.property, such as "Staff.Name". UpdateAndValidate sets one value
 * and rechecks only that property. ValidateModel rechecks a whole model and replaces every error
 * stored under its prefix. Both paths share one error dictionary and one set of dirty keys, and
 * GetErrors returns a named key's errors only once that key is dirty.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using CommunityToolkit.Mvvm.ComponentModel;

namespace SmartLedgerAPP.Helpers
{
    public abstract class ValidatableViewModel :ObservableObject,INotifyDataErrorInfo
    {
        public IEnumerable GetErrors(string? propertyName)
        {
            // A null name returns the errors for every key, whether dirty or not.
            if (propertyName == null) return _errors.SelectMany(x => x.Value);
            // Dirty keys always carry the prefix and a dot, so the name must be passed in full
            // form, such as "Staff.Name".
            if (!_dirtyProperties.Contains(propertyName)) return Enumerable.Empty<string>();
            return _errors.TryGetValue(propertyName, out var errors) ? errors : Enumerable.Empty<string>();
        }

        public bool HasErrors => _errors.Any();
        public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;

        protected void UpdateAndValidate<TModel, TValue>(
            TModel model,
            string propertyName,
            Action<TValue> setter,
            TValue newValue,
            string prefix)
        {
            // The setter runs first because ValidateProperty reads the new value back from the
            // model by reflection.
            setter(newValue);
            var fullKey = $"{prefix}.{propertyName}";
            _dirtyProperties.Add(fullKey); 
            ValidateProperty(model!, propertyName, prefix);
        }

        public bool ValidateModel(object model, string prefix)
        {
            var context = new ValidationContext(model);
            var results = new List<ValidationResult>();
            // Passing true checks every attribute, not only Required ones.
            var isValid = Validator.TryValidateObject(model, context, results, true);

            // The copy made by ToList lets keys be removed while looping. Errors under other
            // prefixes are left untouched.
            foreach (var key in _errors.Keys.Where(k => k.StartsWith(prefix + ".")).ToList())
                _errors.Remove(key);

            foreach (var result in results) {
                foreach (var fieldName in result.MemberNames) {
                    var fullKey = $"{prefix}.{fieldName}";
                    // Failing fields are marked dirty so their errors show through GetErrors even
                    // if the user never edited them.
                    _dirtyProperties.Add(fullKey); 

                    if (!_errors.ContainsKey(fullKey))
                        _errors[fullKey] = [];
                    _errors[fullKey].Add(result.ErrorMessage ?? "");
                }
            }
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(null)); // null forces full refresh
            return isValid;
        }

        private bool ValidateProperty(object model, string propertyName, string prefix)
        {
            var context = new ValidationContext(model) { MemberName = propertyName };
            var results = new List<ValidationResult>();

            var property = model.GetType().GetProperty(propertyName);
            var value = property?.GetValue(model);
            var isValid = Validator.TryValidateProperty(value, context, results);

            var fullKey = $"{prefix}.{propertyName}";

            if (!isValid)
            {
                // This replaces the previous list, so the key holds only the errors for the latest
                // value.
                _errors[fullKey] = results.Select(x => x.ErrorMessage ?? "").ToList();
            }
            else
            {
                _errors.Remove(fullKey);
            }

            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(fullKey));
            return isValid;
        }

        private readonly Dictionary<string, List<string>> _errors = new();
        private readonly HashSet<string> _dirtyProperties = [];
    }
}
