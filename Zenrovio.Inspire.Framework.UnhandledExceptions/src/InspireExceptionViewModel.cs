/*
 * View model behind the unhandled-exception dialog. Exceptions flattens the exception and its
 * inner chain. SelectedException picks one link, and the Selected* properties describe that link.
 * Title and Subtitle switch to different translated texts when any exception in the chain has a
 * type name containing MissingMethodException or TypeLoadException. The OK and report-a-problem
 * commands both call PerformClose, which the host must assign. The copy command builds an
 * email-style text with a version report and every exception's details, where extra public
 * properties are found by reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Input;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    public class InspireExceptionViewModel : PropertyChangedViewModel
    {
        private readonly Exception _exception;
        /// <summary>
        /// Title returns this value, or whatever the setter stores, only when the chain has none of
        /// the special errors. Otherwise the getter ignores it.
        /// </summary>
        private string _title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.GENERAL_111);

        private DelegateCommand _copyToClipboardCommand;
        private DelegateCommand _okCommand;
        private Exception _selectedException;

        public InspireExceptionViewModel(Exception exception, Action reportAProblem)
        {
            _exception = exception;
            // The dialog is closed before reportAProblem runs.
            ReportAProblemCommand = new DelegateCommand(_ =>
            {
                PerformClose?.Invoke();
                reportAProblem();
            });
            // Exceptions always starts with the outer exception, so this selects the outermost
            // one.
            SelectedException = Exceptions.FirstOrDefault();
        }

        /// <summary>
        /// The list is rebuilt on every read, outermost first. For example, A wrapping B wrapping C
        /// gives [A, B, C]. Changes made to a returned list are not kept.
        /// </summary>
        public List<Exception> Exceptions
        {
            get
            {
                var result = new List<Exception> { _exception };
                for (var ex = _exception; ex.InnerException != null; ex = ex.InnerException)
                {
                    result.Add(ex.InnerException);
                }

                return result;
            }
        }

        public Exception SelectedException
        {
            get => _selectedException;
            set
            {
                _selectedException = value;
                // The three derived properties are computed from SelectedException, so they are
                // announced together with it.
                RaisePropertyChanged(() => SelectedException);
                RaisePropertyChanged(() => SelectedExceptionType);
                RaisePropertyChanged(() => SelectedExceptionTargetMethod);
                RaisePropertyChanged(() => SelectedExceptionOtherInformation);
            }
        }

        public Action PerformClose { get; set; }

        public string Title
        {
            get => StackTraceContainsSpecialErrors 
                ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.GENERAL_120)
                : _title;
            set => _title = value;
        }

        public string Subtitle
        {
            get => StackTraceContainsSpecialErrors
                ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.GENERAL_121)
                : UITranslator.GetString(InspireStringEnums.InspireStringKeys.GENERAL_112);
        }

        /// <summary>
        /// Uses the outer exception, not the selected one.
        /// </summary>
        public string ExceptionType => _exception.GetType().ToString();

        public string Message => _exception.Message;

        public ICommand ReportAProblemCommand { get; }

        public ICommand OkCommand => _okCommand ?? (_okCommand = new DelegateCommand(ExecuteOk));

        private void ExecuteOk(object parameter)
        {
            PerformClose?.Invoke();
        }

        public ICommand CopyToClipboardCommand => _copyToClipboardCommand ?? (_copyToClipboardCommand = new DelegateCommand(ExecuteCopyToClipboard));

        private void ExecuteCopyToClipboard(object parameter)
        {
            // Passing true asks Windows Forms to keep the data on the clipboard after the
            // application exits.
            Clipboard.SetDataObject(FormatExceptionPartOfEmail(), true);
        }

        /// <summary>
        /// Needs SelectedException to be set; the constructor sets it.
        /// </summary>
        public string SelectedExceptionType => SelectedException.GetType().ToString();

        public string SelectedExceptionTargetMethod
        {
            get
            {
                try
                {
                    // Produces text such as "[AssemblyName]Namespace.Type::Method()". If any step
                    // is null, for example TargetSite on an exception that was never thrown, the
                    // catch returns an empty string.
                    return "[" + SelectedException.TargetSite.DeclaringType.Assembly.GetName().Name + "]" +
                           SelectedException.TargetSite.DeclaringType + "::" + SelectedException.TargetSite.Name + "()";
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        public string SelectedExceptionOtherInformation
        {
            get
            {
                var result = string.Empty;

                var errors = GetCustomExceptionInfo(SelectedException);

                // Each entry becomes "Key:  Value" followed by a dashed line. Entries follow
                // Hashtable order, which is not guaranteed to be stable.
                var ob = errors.GetEnumerator();

                while (ob.MoveNext())
                {
                    result += ob.Key + ":  ";

                    if (ob.Value != null)
                    {
                        result += ob.Value;
                    }

                    result += Environment.NewLine + "------------------" + Environment.NewLine;
                }

                return result;
            }
        }

        /// <summary>
        /// Matches on type-name substrings, so any type whose full name contains either text
        /// counts. The check covers every exception in the chain.
        /// </summary>
        private bool StackTraceContainsSpecialErrors => Exceptions.Any(e =>
            e.GetType().ToString().Contains("MissingMethodException") ||
            e.GetType().ToString().Contains("TypeLoadException"));

        private string FormatExceptionPartOfEmail()
        {
            var skipTwoDown = Environment.NewLine + Environment.NewLine;
            var skipThreeDown = Environment.NewLine + Environment.NewLine + Environment.NewLine;
            var versionNumberProvider = new VersionNumberProvider();
            // The built text is passed as an argument, not as the format string, so braces in the
            // translated text or in exception text are copied as they are.
            var buildVersionString = string.Format(CultureInfo.CurrentCulture, "{0}",
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.GENERAL_113) + skipTwoDown + 
                versionNumberProvider.GenerateSmallVersionNumberReport() + skipTwoDown + RecursiveGetExceptionEmailText(_exception));
            // Four translated paragraphs that come before the marker line.
            var body = UITranslator.GetString(InspireStringEnums.InspireStringKeys.GENERAL_118) + skipTwoDown +
                       UITranslator.GetString(InspireStringEnums.InspireStringKeys.GENERAL_119) + skipTwoDown +
                       UITranslator.GetString(InspireStringEnums.InspireStringKeys.GENERAL_802) + skipTwoDown +
                       UITranslator.GetString(InspireStringEnums.InspireStringKeys.GENERAL_803) + Environment.NewLine;
            // The marker line separates the translated paragraphs from the version report and
            // exception details.
            return body + skipThreeDown + 
                   "- - - - - - - - - - DO NOT MODIFY ANYTHING BEYOND THIS POINT - - - - - - - - - -" + skipTwoDown 
                   + buildVersionString;
        }


        /// <summary>
        /// Emits one dashed block per exception, then recurses into InnerException. Recursion ends
        /// at null, so the blocks run from outermost to innermost.
        /// </summary>
        private string RecursiveGetExceptionEmailText(Exception ex)
        {
            if (ex == null)
            {
                return string.Empty;
            }
            var nextLine = Environment.NewLine;

            var exceptionConcatenate = @"-------------------------------------------------------------" + nextLine +
                                       ex.Message + nextLine + "  " + ex.GetType() + " -- " + ex.Source + nextLine + nextLine
                                       + ex.StackTrace + nextLine + nextLine
                                       + GetCustomExceptionInfoForEmail(ex);

            return exceptionConcatenate + RecursiveGetExceptionEmailText(ex.InnerException);
        }

        private string GetCustomExceptionInfoForEmail(Exception ex)
        {
            var nextLine = Environment.NewLine;

            // This header is dropped along with everything else when the exception has no extra
            // properties, because the method then returns an empty string.
            var retval = UITranslator.GetString(InspireStringEnums.InspireStringKeys.GENERAL_114) + nextLine;

            var errors = GetCustomExceptionInfo(ex);

            if (errors.Count > 0)
            {
                foreach (DictionaryEntry item in errors)
                {
                    retval += "  " + item.Key + ": ";

                    if (item.Value != null)
                    {
                        retval += item.Value + nextLine;
                    }
                }

                retval += nextLine;

                return retval;
            }

            return string.Empty;
        }

        private Hashtable GetCustomExceptionInfo(Exception ex)
        {
            var hash = new Hashtable();

            // A property is kept only if System.Exception has no public property with the same
            // name. Message, StackTrace, InnerException and the like, including overrides, are
            // therefore skipped. For an ArgumentNullException, ParamName remains.
            var exInfo = ex.GetType().GetProperties();

            foreach (var pi in exInfo)
            {
                var type = typeof(Exception);

                var prop = type.GetProperty(pi.Name);

                if (null == prop)
                {
                    var propertyValue = pi.GetValue(ex, null);

                    // Null property values are stored as "<null>", so no entry ever holds null.
                    if (propertyValue == null)
                    {
                        hash.Add(pi.Name, "<null>");
                    }
                    else
                    {
                        hash.Add(pi.Name, propertyValue);
                    }
                }
            }

            return hash;
        }
    }
}
