/*
 * Base that gives deriving entities MVVM Light's PropertyChanged notification and Set helper.
 */
using GalaSoft.MvvmLight;

namespace ObmeVo.Accelerate.Contracts.Entities
{
    public class BaseEntity : ObservableObject
    {
    }
}
