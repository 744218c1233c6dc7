/*
 * Binds a list of user notifications to ListView rows, reusing each row's widgets through a holder
 * stored in the view's Tag. On every bind the row is rewired by notification type: approved and
 * rejected notices get a delete icon, and the others get a tappable message. The message text is
 * built from the notification's jobs and mail ids and rendered as HTML. Taps read the row position
 * back from the widget Tag, look the notification up in the same list, and pass it to the view
 * model, which is fetched from App.Locator each time.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Core.ViewModel;
using ObmeVo.Accelerate.Droid.Platform;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JimBobBennett.MvvmLight.AppCompat;

namespace ObmeVo.Accelerate.Droid.Adaptors
{
    public class UserNotificationAdapter : BaseAdapter<UserNotificationLite>
    {
        List<UserNotificationLite> _usernotification;
        Activity _activity;
        public UserNotificationAdapter(Activity activity, List<UserNotificationLite> usernotification)
        {
            _activity = activity;
            // The list is kept by reference, so Count and the indexer read whatever it holds when
            // the view asks.
            _usernotification = usernotification;
        }

        public override UserNotificationLite this[int position] { get { return _usernotification[position]; } }

        public override int Count { get { return _usernotification.Count(); } }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            UserNotificationViewHolder holder = null;
            View view = convertView;
            // A recycled row reuses its holder; a fresh row, or one whose Tag is not this holder
            // type, is inflated anew.
            if (view != null)
                holder = view.Tag as UserNotificationViewHolder;

            if (holder == null)
            {
                holder = new UserNotificationViewHolder();
                view = _activity.LayoutInflater.Inflate(Resource.Layout.UserNotificationItemLayout, null);
                holder.UserNotificationName = view.FindViewById<TextView>(Resource.Id.tvUserNotificationName);
                holder.imgCloseUserNotification = view.FindViewById<ImageView>(Resource.Id.imgCloseUserNotification);
                view.Tag = holder;
            }


            //fill in your items
            UserNotificationLite userNotification = _usernotification[position];
            // Approved and rejected notices show the close icon and can be deleted. Every other
            // type hides the icon and opens the shortlist when the text is tapped.
            if (userNotification.NotificationType == (int)NotificationType.JobAcceptedByPoster || userNotification.NotificationType == (int)NotificationType.JobRejectedByPoster)
            {
                holder.imgCloseUserNotification.Visibility = ViewStates.Visible;
                // Removing before adding keeps a recycled icon at one subscription, so a tap
                // deletes only once.
                holder.imgCloseUserNotification.Click -= OnDeleteUserNotification;
                holder.imgCloseUserNotification.Click += OnDeleteUserNotification;
                // The position lets OnDeleteUserNotification find the notification when the icon
                // is tapped.
                holder.imgCloseUserNotification.Tag = position;
                // A row recycled from an ordinary notification must not open the shortlist.
                holder.UserNotificationName.Click -= OnClickUserNotification;
            }
            else
            {
                holder.UserNotificationName.Click -= OnClickUserNotification;
                holder.UserNotificationName.Click += OnClickUserNotification;
                holder.imgCloseUserNotification.Visibility = ViewStates.Invisible;
                holder.UserNotificationName.Tag = position;
            }

            if (userNotification.JobList != null && userNotification.JobList.Count > 0)
            {

                // Each job overwrites the text, so with several jobs the row shows the message for
                // the last one.
                foreach (var job in userNotification.JobList)
                {
                    StringBuilder builder = new StringBuilder();
                    var appendedCount = 0;
                    if (userNotification.UserMailIds != null)
                    {
                        // Mail ids are joined as a list: for [a, b, c] the loop gives "a, " then
                        // "a, b & " then "a, b & c"; for [a, b] it gives "a & b"; a single id
                        // stands alone.
                        foreach (var mailId in userNotification.UserMailIds)
                        {
                            appendedCount++;
                            builder.Append(mailId);
                            if (appendedCount == (userNotification.UserMailIds.Count - 1) && userNotification.UserMailIds.Count > 1)
                            {
                                builder.Append(" & ");
                            }
                            else if (appendedCount < (userNotification.UserMailIds.Count - 1))
                            {
                                builder.Append(", ");
                            }
                        }
                    }
                    // The builder is rebuilt for each job but yields the same names each time. The
                    // formatted message is parsed as HTML and set as an editable buffer.
                    holder.UserNotificationName.SetText(Android.Text.Html.FromHtml(Utilities.DisplayUserNotification(userNotification.NotificationType, job.JobTitle, job.Owner, Convert.ToString(builder))), TextView.BufferType.Editable);

                }
            }
            else
            {
                // With no job there is no message; a recycled row must not keep the previous one.
                holder.UserNotificationName.Text = string.Empty;
            }
            // Always reset here. Approved and rejected rows get a text tag too, but their text has
            // no click handler in this bind.
            holder.UserNotificationName.Tag = position;
            return view;
        }

        private void OnClickUserNotification(object sender, EventArgs e)
        {
            // GetView boxed the Tag as an int, so the cast recovers the row position.
            var position = (int)((TextView)sender).Tag;
            UserNotificationLite userNotification = _usernotification[position];
            UserNotificationViewModel.NavigateToShortlist(userNotification);
        }
        
        private void OnDeleteUserNotification(object sender, EventArgs e)
        {
            var position = (int)((ImageView)sender).Tag;
            UserNotificationLite userNotification = _usernotification[position];
            // Deletion runs through the view model's command, with the notification as its
            // parameter.
            UserNotificationViewModel.DeleteUserNotification.Execute(userNotification);
        }

        public UserNotificationViewModel UserNotificationViewModel
        {
            // Resolved from App.Locator on every access rather than held by the adapter.
            get { return App.Locator.UserNotificationViewModel; }
        }

        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in a View's Tag.
        /// </summary>
        public class UserNotificationViewHolder : Java.Lang.Object
        {
            public TextView UserNotificationName { get; set; }
            public ImageView imgCloseUserNotification { get; set; }
        }
    }
}
