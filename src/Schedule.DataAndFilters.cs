/*
 * Maps rows of a bound data source, or of an internal DataTable in unbound mode, onto
 * ScheduleAppointment objects, and keeps the visual items that display them. The StartTimeMember,
 * EndTimeMember and TextMember properties record which source properties to read. PerformFetch
 * reads every row through cached property descriptors and builds the appointment list; ApplyFilter
 * then copies the appointments that pass the current filter into filtered_apps, and
 * RebuildAppointmentBuckets groups those by date and owner. GetValue and SetValue read and write
 * single fields of the row behind an appointment through the currency manager. The layout helpers
 * recycle AppointmentItem and DateTip objects through running indexes, reusing earlier objects
 * before creating new ones.
 */
namespace Janus.Windows.Schedule {
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using Janus.Windows.Common;
    using Janus.Windows.Common.Layouts;

    /// <summary>The Schedule control provides a way to show and manage appointments.
    /// </summary>
    public partial class Schedule : ScrollableBase, IJanusFieldOwner, IJanusXmlLayoutsSupport
    {
        #region ***** Data Members Properties *****

        /// <summary>
        /// Specifies the name of the column in the data source used for the Start Time of the appointments.
        /// </summary>
        [DefaultValue(""), Editor(typeof(Janus.Windows.Schedule.Design.DataSourceFieldsEditor), typeof(System.Drawing.Design.UITypeEditor)), TypeConverter(typeof(Janus.Windows.Schedule.Design.DataSourceFieldsConverter)), Category("Data"), Description("Specifies the property of the data source to map to the StartTime property of the ScheduleAppointment objects.")]
        public string StartTimeMember
        {
            get
            {
                return this.start_time_member.BindingMember;
            }
            set
            {
                // A null member is stored as the empty string, so clearing a member is recorded as
                // ''.
                if (value == null)
                    value = "";

                BindingMemberInfo newBmi = new BindingMemberInfo(value);

                // Setting the same member again returns here, so no refetch happens.
                if (newBmi.Equals(this.start_time_member))
                    return;

                // In unbound mode the member is only recorded, with no validation and no refetch;
                // while unbound, StartFieldName ignores _startField and returns the fixed column
                // name.
                if (IsUnbound)
                {
                    this.start_time_member = newBmi;
                    _startField = this.start_time_member.BindingField;
                    return;
                }

                // With no DataMember yet, the path part of the new member is adopted: for
                // 'Orders.Start' BindingPath is 'Orders', and BindingField, cached below, is
                // 'Start'.
                if (this.DataMember == "")
                    this.DataMember = newBmi.BindingPath;

                // Validation runs only once a currency manager exists and the value is not empty.
                // A failed lookup throws before any field changes, so the old member stays in
                // effect.
                if (this.currency_manager != null)
                {
                    if (!"".Equals(value) && !LookupBindingProperties(newBmi))
                        throw new Exception(RM.GetString("WrongStartTimeMember"));
                }

                // The member info and the cached field name are both updated before Refetch, which
                // reads them through UpdatePropDescCache.
                this.start_time_member = newBmi;
                _startField = this.start_time_member.BindingField;
                this.Refetch();
            }
        }

        /// <summary>
        /// Specifies the name of the column in the data source used for the End Time of the appointments.
        /// </summary>
        [DefaultValue(""), Editor(typeof(Janus.Windows.Schedule.Design.DataSourceFieldsEditor), typeof(System.Drawing.Design.UITypeEditor)), TypeConverter(typeof(Janus.Windows.Schedule.Design.DataSourceFieldsConverter)), Category("Data"), Description("Specifies the property of the data source to map to the EndTime property of the ScheduleAppointment objects.")]
        public string EndTimeMember
        {
            get
            {
                return this.end_time_member.BindingMember;
            }
            set
            {
                if (value == null)
                    value = "";

                BindingMemberInfo newBmi = new BindingMemberInfo(value);

                if (newBmi.Equals(this.end_time_member))
                    return;

                if (IsUnbound)
                {
                    this.end_time_member = newBmi;
                    _endField = this.end_time_member.BindingField;
                    return;
                }

                // As with StartTimeMember, an empty DataMember takes this member's path, so the
                // first member set while DataMember is empty supplies it.
                if (this.DataMember == "")
                    this.DataMember = newBmi.BindingPath;

                if (this.currency_manager != null)
                {
                    if (!"".Equals(value) && !LookupBindingProperties(newBmi))
                        throw new Exception(RM.GetString("WrongStartTimeMember"));
                }

                // Refetch rebuilds all appointments so their end times come from the new column.
                this.end_time_member = newBmi;
                _endField = this.end_time_member.BindingField;
                this.Refetch();
            }
        }

        /// <summary>
        /// Specifies the name of the column in the data source used for the text of the appointments. Returns the object that will be displayed as the content of the ScheduleAppointment for that row.
        /// </summary>
        [Editor(typeof(Janus.Windows.Schedule.Design.DataSourceFieldsEditor), typeof(System.Drawing.Design.UITypeEditor)), TypeConverter(typeof(Janus.Windows.Schedule.Design.DataSourceFieldsConverter)), Category("Data"), Description("Specifies the property of the data source to map to the Text property of the ScheduleAppointment objects."), DefaultValue("")]
        public string TextMember
        {
            get
            {
                return this.text_member.BindingMember;
            }
            set
            {
                if (value == null)
                    value = "";

                BindingMemberInfo newBmi = new BindingMemberInfo(value);

                if (newBmi.Equals(this.text_member))
                    return;

                if (IsUnbound)
                {
                    this.text_member = newBmi;
                    _textField = this.text_member.BindingField;
                    return;
                }

                if (this.DataMember == string.Empty)
                    this.DataMember = newBmi.BindingPath;

                if (this.currency_manager != null)
                {
                    if (!"".Equals(value) && !LookupBindingProperties(newBmi))
                        throw new Exception(RM.GetString("WrongStartTimeMember"));
                }

                // Changing the text column also triggers a full refetch instead of updating the
                // subjects of existing appointments.
                this.text_member = newBmi;
                _textField = this.text_member.BindingField;
                this.Refetch();
            }
        }

        /// <summary>
        /// Returns null when the owner field cannot be read; GetValue already returns null for
        /// missing fields, and this catch covers any other failure.
        /// </summary>
        internal object GetOwnerValue(ScheduleAppointment appointment)
        {
            try
            {
                return this.GetValue(appointment, this.OwnerFieldName);
            }
            catch
            {
                return null;
            }
        }

        internal DateTime GetAppStartTime(ScheduleAppointment appointment)
        {
            try
            {
                // GetValue yields null for a missing or DBNull value, and unboxing null or a
                // non-DateTime value throws, so such appointments report DateTime.MinValue instead
                // of failing.
                return (System.DateTime)this.GetValue(appointment, this.StartFieldName);
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        internal DateTime GetAppEndTime(ScheduleAppointment appointment)
        {
            try
            {
                // Same fallback as the start time: a missing, null or non-DateTime end value gives
                // DateTime.MinValue.
                return (System.DateTime)this.GetValue(appointment, this.EndFieldName);
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        internal string GetText(ScheduleAppointment appointment)
        {
            try
            {
                // A null value makes ToString throw, and the catch turns that into an empty
                // string; any other value is shown through its ToString.
                return this.GetValue(appointment, this.TextFieldName).ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes one property of a source row through the currency manager's item descriptors.
        /// Does nothing when there is no currency manager, and throws InvalidOperationException
        /// while the throwing flag is set. The field name is matched ignoring case, and an unknown
        /// name is silently ignored.
        /// </summary>
        private void SetValue(object row, string fieldName, object val)
        {
            if (this.currency_manager != null)
            {
                if (throwing)
                    throw new InvalidOperationException(RM.GetString("InvalidOperationException"));

                // DataRow and DataRowView columns store missing values as DBNull, so null is
                // translated before writing; other row objects receive null as is.
                if (val == null && (row is DataRowView || row is DataRow))
                    val = DBNull.Value;

                PropertyDescriptorCollection pdc = this.currency_manager.GetItemProperties();
                PropertyDescriptor pd = pdc.Find(fieldName, true);

                if (pd != null)
                    pd.SetValue(row, val);

            }
        }

        /// <summary>
        /// Writes to the appointment's own Row when it has one. Otherwise Index must be a valid
        /// position in the currency manager's list, or the list indexer throws.
        /// </summary>
        internal void SetValue(ScheduleAppointment appointment, string fieldName, object val)
        {
            if (appointment.Row != null)
            {
                this.SetValue(appointment.Row, fieldName, val);
                return;
            }

            this.SetValue(currency_manager.List[appointment.Index], fieldName, val);
        }

        /// <summary>
        /// Resolves the column through the fields collection. An out-of-range fieldIndex throws
        /// here, unlike GetValue(appointment, int), which catches the error and returns null.
        /// </summary>
        internal void SetValue(ScheduleAppointment appointment, int fieldIndex, object val)
        {
            if (appointment.Row != null)
            {
                this.SetValue(appointment.Row, fields[fieldIndex].DataMember, val);
                return;
            }

            this.SetValue(currency_manager.List[appointment.Index], fields[fieldIndex].DataMember, val);
        }

        /// <summary>
        /// Same routing as the other overloads, with the field's DataMember as the column name.
        /// </summary>
        internal void SetValue(ScheduleAppointment appointment, ScheduleField field, object val)
        {
            if (appointment.Row != null)
            {
                this.SetValue(appointment.Row, field.DataMember, val);
                return;
            }

            this.SetValue(this.currency_manager.List[appointment.Index], field.DataMember, val);
        }

        /// <summary>
        /// Delegates to the string overload, which swallows all errors and returns null.
        /// </summary>
        internal object GetValue(ScheduleAppointment appointment, ScheduleField field)
        {
            return this.GetValue(appointment, field.DataMember);
        }

        /// <summary>
        /// Any failure, including a fieldIndex outside the fields collection, yields null.
        /// </summary>
        internal object GetValue(ScheduleAppointment appointment, int fieldIndex)
        {
            try
            {
                return this.GetValue(appointment, fields[fieldIndex].DataMember);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null when there is no currency manager, the name is empty, no property matches
        /// (ignoring case), the value is DBNull, or any exception occurs. Callers therefore cannot
        /// tell a missing column from an empty cell.
        /// </summary>
        internal object GetValue(ScheduleAppointment appointment, string fieldName)
        {
            try
            {
                if (this.currency_manager != null)
                {
                    PropertyDescriptorCollection props = this.currency_manager.GetItemProperties();

                    if (fieldName != string.Empty)
                    {
                        PropertyDescriptor prop = props.Find(fieldName, true);

                        if (prop != null)
                        {
                            object val;

                            // An appointment carrying its own Row is read directly; otherwise its
                            // Index selects the item in the currency manager's list.
                            if (appointment.Row != null)
                                val = prop.GetValue(appointment.Row);
                            else
                                val = prop.GetValue(currency_manager.List[appointment.Index]);

                            // DBNull is turned into null, so callers see a single 'no value'
                            // marker.
                            if (val == System.DBNull.Value)
                                return null;

                            return val;
                        }
                        return null;
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region ***** Filtering *****

        /// <summary>
        /// Refreshes the four cached descriptors that PerformFetch uses to read each row. All four
        /// are nulled first, so a member that is empty or not found stays null and PerformFetch
        /// skips that part; with no start descriptor, no appointments are created at all. Names are
        /// matched ignoring case, and nothing changes when there is no currency manager.
        /// </summary>
        private void UpdatePropDescCache()
        {
            if (this.currency_manager != null)
            {
                this.start_desc = null;
                this.end_desc = null;
                this.text_desc = null;
                this.owner_desc = null;

                PropertyDescriptorCollection props = this.currency_manager.GetItemProperties();

                if (StartFieldName != string.Empty)
                    this.start_desc = props.Find(StartFieldName, true);

                if (EndFieldName != string.Empty)
                    this.end_desc = props.Find(EndFieldName, true);

                if (TextFieldName != string.Empty)
                    this.text_desc = props.Find(TextFieldName, true);

                if (OwnerFieldName != string.Empty)
                    this.owner_desc = props.Find(OwnerFieldName, true);

            }
        }

        /// <summary>
        /// Keeps the unbound DataTable's columns in step with the fields collection. The call is
        /// ignored when bound or when no table exists.
        /// </summary>
        internal void UpdateUnboundColumns(ScheduleField field, FieldEditType editType)
        {
            if (this.IsUnbound && this.unbound_table != null)
            {
                switch (editType)
                {
                    case FieldEditType.Add:
                        // Adding a column whose name already exists, such as one of the four fixed
                        // columns, makes DataColumnCollection throw DuplicateNameException.
                        this.unbound_table.Columns.Add(field.DataMember, field.Type);
                        break;
                    case FieldEditType.Remove:
                        // Remove throws ArgumentException if the table has no column of that name.
                        this.unbound_table.Columns.Remove(field.DataMember);
                        break;
                    case FieldEditType.Clear:
                        // Clear rebuilds the whole table from the current fields collection, fixed
                        // columns included, and connects it again.
                        this.CreateUnboundTable();
                        break;
                }
            }
        }

        /// <summary>
        /// Switching modes tears down or builds the internal table. Turning unbound off destroys
        /// the table, which detaches the currency manager, before the flag flips; turning it on
        /// creates a fresh table after the flag is set. Setting the current value again does
        /// nothing.
        /// </summary>
        internal bool IsUnbound
        {
            get
            {
                return this.unbound;
            }
            set
            {
                if (this.unbound != value)
                {
                    if (this.unbound)
                        this.DestroyUnboundTable();

                    this.unbound = value;

                    if (this.unbound)
                        this.CreateUnboundTable();
                }
            }
        }

        /// <summary>
        /// Returns the TypeCode of the source property behind a field, falling back to
        /// TypeCode.String when there is no currency manager, the DataMember is empty, or the
        /// lookup fails. A name with no matching property leaves prop null, and the exception this
        /// causes is caught the same way.
        /// </summary>
        internal TypeCode GetFieldTypeCode(ScheduleField field)
        {
            try
            {
                if (this.currency_manager != null)
                {
                    PropertyDescriptorCollection props = this.currency_manager.GetItemProperties();

                    if (field.DataMember != string.Empty)
                    {
                        PropertyDescriptor prop = props.Find(field.DataMember, true);
                        return Type.GetTypeCode(prop.PropertyType);
                    }
                }
                return TypeCode.String;
            }
            catch
            {
                return TypeCode.String;
            }
        }

        /// <summary>
        /// While unbound, the fixed column names of the internal table are used and the member set
        /// through StartTimeMember is ignored; when bound, the cached BindingField is returned.
        /// </summary>
        internal string StartFieldName
        {
            get
            {
                if (this.unbound)
                    return "StartTime";

                return _startField;
            }
        }

        internal string EndFieldName
        {
            get
            {
                if (this.unbound)
                    return "EndTime";

                return _endField;
            }
        }

        internal string TextFieldName
        {
            get
            {
                if (this.unbound)
                    return "Text";

                return _textField;
            }
        }

        /// <summary>
        /// The owner column follows the same rule: 'Owner' while unbound, otherwise _ownerField as
        /// stored.
        /// </summary>
        internal string OwnerFieldName
        {
            get
            {
                if (this.unbound)
                    return "Owner";

                return _ownerField;
            }
        }

        /// <summary>
        /// Builds the in-memory table that backs unbound mode: four fixed columns whose names match
        /// the field-name properties above, then one column per ScheduleField. An existing table is
        /// destroyed first, which also detaches the currency manager, so this method can be called
        /// repeatedly. The table is connected last, once all columns exist.
        /// </summary>
        internal void CreateUnboundTable()
        {
            if (this.unbound_table != null)
                this.DestroyUnboundTable();

            this.unbound_table = new DataTable("Appointments");
            this.unbound_table.Columns.Add("StartTime", typeof(DateTime));
            this.unbound_table.Columns.Add("EndTime", typeof(DateTime));
            this.unbound_table.Columns.Add("Text", typeof(string));
            // Owner is typed as object, so any value can serve as an appointment owner.
            this.unbound_table.Columns.Add("Owner", typeof(object));

            foreach (ScheduleField field in this.fields)
                this.unbound_table.Columns.Add(new DataColumn(field.DataMember, field.Type));

            this.SetDataConnection(null, new BindingMemberInfo("Appointments"), true);
        }

        /// <summary>
        /// Disposes the unbound table and clears the currency manager so that nothing still refers
        /// to the old table; with no table, the call does nothing.
        /// </summary>
        private void DestroyUnboundTable()
        {
            if (this.unbound_table != null)
            {
                this.unbound_table.Dispose();
                this.unbound_table = null;
                this.SetCurrencyManager(null);
            }
        }

        /// <summary>
        /// Represents the conditions that the Schedule will use to format the appointemnts
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ScheduleFormatConditionCollection FormatConditions
        {
            get
            {
                return this.formatConditions;
            }
        }

        /// <summary>
        /// Returns the Appointment associated with a specified DataSource object.
        /// </summary>
        /// <param name="dataRow">The data row. You can pass a System.Data.DataRowView or System.Data.DataRow object, depending on the type of data source being used.</param>
        /// <returns>The appointment that is associated with the data source object.</returns>
        public ScheduleAppointment GetAppointment(object dataRow)
        {
            // Searches every loaded appointment linearly, so the cost grows with the number of
            // rows. A stored DataRowView matches either itself or its underlying DataRow, so
            // callers can pass whichever they hold; other stored objects are matched with
            // dataRow.Equals. Null input returns null without searching.
            if (dataRow == null)
                return null;

            foreach (ScheduleAppointment apps in appointments)
            {
                object data = apps.DataRow;

                if (data is DataRowView)
                {
                    if (data.Equals(dataRow))
                        return apps;

                    if (((DataRowView)data).Row.Equals(dataRow))
                        return apps;
                }
                else
                {
                    if (dataRow.Equals(data))
                        return apps;
                }
            }
            return null;
        }

        /// <summary>
        /// Represents the filter condition applied to the appointments that belongs to the Schedule.
        /// </summary>
        [DefaultValue(null), Description("Represents the filter condition applied to the appointments that belongs to the Schedule."), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Editor(typeof(Janus.Windows.Schedule.Design.TableFilterConditionEditor), typeof(System.Drawing.Design.UITypeEditor)), TypeConverter(typeof(Janus.Windows.Schedule.Design.TableFilterConverter))]
        public IFilterCondition FilterCondition
        {
            get
            {
                return this.filterCondition;
            }
            set
            {
                // Validation comes before the equality check, so a condition whose inner filter is
                // bound to another object is rejected even when it is already the current value.
                if (value != null && value.FilterCondition != null && !value.FilterCondition.IsBoundTo(this))
                    throw new InvalidOperationException(RM.GetString("InvalidFilter"));

                // Assigning the same instance again raises no events and does not reapply the
                // filter.
                if (this.filterCondition != value)
                {
                    CancelEventArgs e = new CancelEventArgs();
                    // Handlers of the applying event can cancel; the old condition then stays
                    // attached and nothing else happens.
                    this.OnApplyingFilter(e);

                    if (!e.Cancel)
                    {
                        // The outgoing condition is detached before the new one is stored. Only
                        // ScheduleFilterCondition is tested for; every other value is cast to
                        // ScheduleStoredFilter, so these two are the only types this setter
                        // handles.
                        if (this.filterCondition != null)
                        {
                            if (this.filterCondition is ScheduleFilterCondition)
                                ((ScheduleFilterCondition)this.filterCondition).ScheduleControl = null;
                            else
                                ((ScheduleStoredFilter)this.filterCondition).ResetAssoc(false);
                        }

                        this.filterCondition = value;

                        if (this.filterCondition != null)
                        {
                            if (this.filterCondition is ScheduleFilterCondition)
                                ((ScheduleFilterCondition)this.filterCondition).ScheduleControl = this;
                            else
                                ((ScheduleStoredFilter)this.filterCondition).ResetAssoc(true);
                        }

                        // Without a currency manager nothing is loaded yet, so filtering waits for
                        // PerformFetch, which calls ApplyFilter itself. FilterApplied is raised in
                        // both cases.
                        if (this.currency_manager != null)
                            this.ApplyFilter();

                        this.OnFilterApplied(EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the filter condition currently applied to the appointments.
        /// </summary>
        [Browsable(false)]
        public ScheduleFilterCondition FilterConditionApplied
        {
            // Unwraps the assigned condition through its FilterCondition member; ApplyFilter
            // evaluates this value, not the FilterCondition property directly.
            get
            {
                if (this.filterCondition != null)
                    return this.filterCondition.FilterCondition;

                return null;
            }
        }

        /// <summary>
        /// Reloads appointments from the bound source; while unbound, the call does nothing.
        /// </summary>
        public void Refetch()
        {
            if (!IsUnbound)
                PerformFetch();

        }


        /// <summary>
        /// Rebuilds the appointment list from scratch. All derived state (filtered list, layout
        /// cache, per-day lists, constraint view) is cleared first, so after an early return or an
        /// exception the control holds no appointments. Each row is read through the cached
        /// descriptors, turned into a ScheduleAppointment and announced through AppointmentRead;
        /// then the filter is applied and a relayout is requested.
        /// </summary>
        internal void PerformFetch()
        {
            this.appointments.Clear();
            this.filtered_apps.Clear();
            this.layout_cache = null;
            this.dayAppointments.Clear();

            this.constraint_view = null;
            this.constraint_time = DateTime.MaxValue;

            // With no data connection, the method returns after SetCurrencyManager(null) with
            // every list empty.
            if (this.currency_manager == null)
            {
                this.SetCurrencyManager(null);
                return;
            }

            try
            {
                UpdatePropDescCache();

                for (int i = 0; i < this.currency_manager.Count; i++)
                {
                    // Rows are skipped entirely when no start column was found, so StartTimeMember
                    // must resolve before any appointment appears.
                    if (this.start_desc != null)
                    {
                        ScheduleAppointment appointment;

                        DateTime appStartTime = DateTime.MinValue;
                        try
                        {
                            // A null, DBNull or non-DateTime start value throws on the cast and
                            // leaves DateTime.MinValue, so the row still becomes an appointment.
                            appStartTime = (System.DateTime)this.start_desc.GetValue(currency_manager.List[i]);
                        }
                        catch
                        {
                        }
                        DateTime endTime = DateTime.MinValue;
                        object owner = null;

                        string subject = string.Empty;
                        if (this.text_desc != null)
                        {

                            object value = this.text_desc.GetValue(this.currency_manager.List[i]);

                            // String values are taken as is, null and DBNull leave the subject
                            // empty, and anything else, such as a number, is converted with
                            // ToString.
                            if (value != null && value.GetType() == typeof(string))
                            {
                                subject = (string)value;
                            }
                            else if (!(value is System.DBNull) && value != null)
                            {
                                subject = value.ToString();
                            }

                        }


                        if (this.end_desc != null)
                        {

                            object value = this.end_desc.GetValue(this.currency_manager.List[i]);

                            // A null, DBNull or non-DateTime end value falls back to the start
                            // time, giving a zero-length appointment; the value is read a second
                            // time for the cast.
                            if (value != null && value.GetType() == typeof(System.DateTime))
                                endTime = (System.DateTime)this.end_desc.GetValue(this.currency_manager.List[i]);
                            else
                                endTime = appStartTime;

                        }

                        if (this.owner_desc != null)
                        {
                            object value = this.owner_desc.GetValue(this.currency_manager.List[i]);

                            // DBNull is mapped to null, and only a non-null owner is assigned
                            // below.
                            if (value == System.DBNull.Value)
                                owner = null;
                            else
                                owner = value;

                        }

                        // The start-and-end constructor is used only for a real end at or after
                        // the start. A start of 09:00 with an end of 08:00 fails this test, as
                        // does an end that stayed DateTime.MinValue because no end column was
                        // found; such rows use the start-only constructor.
                        if (endTime != DateTime.MinValue && endTime >= appStartTime)
                        {
                            appointment = new ScheduleAppointment(appStartTime, endTime, subject);
                        }
                        else
                        {
                            appointment = new ScheduleAppointment(appStartTime, subject);
                        }
                        if (owner != null)
                            appointment.Owner = owner;
                        this.appointments.InnerList.Add(appointment);

                        // Raised once for each created appointment, after Owner is set, so
                        // handlers see all of the row's mapped values.
                        this.OnAppointmentRead(new AppointmentEventArgs(appointment));

                    }
                }

                // Filtering runs after all rows are read, so filter conditions see the complete
                // list.
                this.ApplyFilter();

                this.OnCurrencyManagerChanged(EventArgs.Empty);

                this.needsRelayout = true;
                this.layoutPending = true;
                // Any edit in progress is reset, since its appointment object is no longer in the
                // rebuilt list.
                this.SetEditState(null, null, EditType.None);
            }
            catch (Exception e)
            {
                // On any failure the data connection is dropped, the throwing flag is cleared, and
                // the error is rethrown wrapped, with the original as InnerException.
                this.SetCurrencyManager(null);
                this.throwing = false;
                throw new Exception(RM.GetString("InvalidOperationException"), e);
            }
        }

        /// <summary>
        /// Recomputes filtered_apps from the full appointment list, keeping source order. With no
        /// applied condition every appointment passes; otherwise IfHit decides for each one. The
        /// current item is then repositioned against the new list, layout is flagged and the
        /// control is repainted.
        /// </summary>
        internal void ApplyFilter()
        {
            this.filtered_apps.Clear();

            foreach (ScheduleAppointment appointment in this.appointments)
            {
                if (this.FilterConditionApplied != null)
                {
                    if (this.FilterConditionApplied.IfHit(appointment))
                        this.filtered_apps.InnerList.Add(appointment);
                }
                else
                {
                    this.filtered_apps.InnerList.Add(appointment);
                }
            }

            this.RepositionCurrentItem();
            this.needsRelayout = true;
            this.layoutPending = true;
            this.Invalidate();
        }

        private void ApplyFormat(ScheduleFormatStyle style)
        {
            // The style's font is derived with DayFont as its base and stored as the schedule's
            // drawing font.
            this.scheduleFont = style.GetFont(this.DayFont);
        }

        #endregion

        #region ***** FontFormat *****

        /// <summary>
        /// Rebuilds appointmentBuckets from filtered_apps, with one bucket per date in dates, or a
        /// single bucket for firstDate when dates is empty. With GroupAppointments, each owner gets
        /// its own set, owner by owner, so 3 owners and 5 dates give 15 buckets. Otherwise a custom
        /// owner, when set, is attached to every bucket, and without one the buckets have no owner.
        /// </summary>
        internal void RebuildAppointmentBuckets()
        {
            this.appointmentBuckets.Clear();

            if (this.GroupAppointments)
            {
                foreach (ScheduleAppointmentOwner owner in this.owners)
                {
                    if (this.dates.Count > 0)
                    {
                        foreach (DateTime date in this.dates)
                        {
                            this.appointmentBuckets.Add(new AppointmentBucket(this.filtered_apps, date, false, owner));
                        }
                    }
                    else
                    {
                        this.appointmentBuckets.Add(new AppointmentBucket(this.filtered_apps, this.firstDate, false, owner));
                    }
                }
            }
            else if (this.custom_owner != null)
            {
                if (this.dates.Count > 0)
                {
                    foreach (DateTime date in this.dates)
                    {
                        this.appointmentBuckets.Add(new AppointmentBucket(this.filtered_apps, date, false, this.custom_owner));
                    }
                }
                else
                {
                    this.appointmentBuckets.Add(new AppointmentBucket(this.filtered_apps, this.firstDate, false, this.custom_owner));
                    return;
                }
            }
            else
            {
                if (this.dates.Count > 0)
                {
                    foreach (DateTime date in this.dates)
                    {
                        this.appointmentBuckets.Add(new AppointmentBucket(this.filtered_apps, date, false));
                    }
                }
                else
                {
                    this.appointmentBuckets.Add(new AppointmentBucket(this.filtered_apps, this.firstDate, false));
                }
            }
        }

        // Handle several events in one place
        private void SubscribeScheduleEvents(Control control, bool unsubscribe)
        {
            // Both branches must list the same handlers. Removal uses new delegate instances,
            // which works because delegates compare equal by target and method, but a handler
            // added only to the subscribe branch would stay attached after unsubscribing.
            if (!unsubscribe)
            {
                // Subscribe
                control.DoubleClick += new EventHandler(this.OnChildDoubleClick);
                control.MouseDown += new MouseEventHandler(this.OnChildMouseDown);
                control.MouseMove += new MouseEventHandler(this.OnChildMouseMove);
                control.MouseUp += new MouseEventHandler(this.OnChildMouseUp);
                control.Click += new EventHandler(this.OnChildClick);
                control.MouseLeave += new EventHandler(this.OnChildMouseLeave);
                control.DragDrop += new DragEventHandler(this.OnChildDragDrop);
                control.DragOver += new DragEventHandler(this.OnChildDragOver);
                control.DragLeave += new EventHandler(this.OnChildDragLeave);
                control.KeyPress += new KeyPressEventHandler(this.OnChildKeyPress);
                control.KeyDown += new KeyEventHandler(this.OnChildKeyDown);
                control.KeyUp += new KeyEventHandler(this.OnChildKeyUp);
            }
            else
            {
                // Unsubscribe
                control.DoubleClick -= new EventHandler(this.OnChildDoubleClick);
                control.MouseDown -= new MouseEventHandler(this.OnChildMouseDown);
                control.MouseMove -= new MouseEventHandler(this.OnChildMouseMove);
                control.MouseUp -= new MouseEventHandler(this.OnChildMouseUp);
                control.Click -= new EventHandler(this.OnChildClick);
                control.MouseLeave -= new EventHandler(this.OnChildMouseLeave);
                control.DragDrop -= new DragEventHandler(this.OnChildDragDrop);
                control.DragOver -= new DragEventHandler(this.OnChildDragOver);
                control.DragLeave -= new EventHandler(this.OnChildDragLeave);
                control.KeyPress -= new KeyPressEventHandler(this.OnChildKeyPress);
                control.KeyDown -= new KeyEventHandler(this.OnChildKeyDown);
                control.KeyUp -= new KeyEventHandler(this.OnChildKeyUp);
            }
        }

        /// <summary>
        /// Running position in appointmentItems: the next call to GetMonthViewItem or
        /// AddDayViewItem reuses the item at this position, or appends a new one when the position
        /// equals the count.
        /// </summary>
        private int AppointmentItemIndex
        {
            get
            {
                return this.appointment_item_index;
            }
            set
            {
                this.appointment_item_index = value;
            }
        }

        /// <summary>
        /// Places one appointment in a month-view day cell, reusing the next pooled AppointmentItem
        /// or creating one. The top is moved to the first free row found by FindFreeTop, probed
        /// five pixels inside x. When the row would run past the cell's bottom, the appointment is
        /// not shown: the cell, and for a multi-day appointment the following cells it covers, are
        /// flagged as having more, and null is returned without advancing AppointmentItemIndex.
        /// </summary>
        private AppointmentItem GetMonthViewItem(int x, int y, ScheduleColumn dayCell, ScheduleAppointment appointment, Font font, bool singleDay)
        {
            bool createNew = false;
            if (this.AppointmentItemIndex >= this.appointmentItems.Count)
                createNew = true;

            y = this.FindFreeTop(x + 5, y);
            AppointmentItem item = null;
            DateTime date = dayCell.GetDate();

            // With a rowHeight of 18 and a cell bottom of 100, a top of 82 fails because 100
            // exceeds 99, while a top of 81 fits exactly.
            if (y + this.rowHeight > dayCell.Bounds.Bottom - 1)
            {
                try
                {
                    if (!singleDay)
                    {
                        ScheduleColumn cell = dayCell;
                        cell.SetHasMore(true);
                        int cellIndex = cell.GetIndex();
                        // Walks forward one day at a time while the appointment still covers the
                        // date, flagging each following cell, and stops at the last column. With
                        // cell day D and an end at noon on D+2, the cells at index+1 and index+2
                        // are flagged.
                        date = dayCell.GetDate().AddDays(1d);

                        while (date < appointment.EndTime)
                        {
                            if (cellIndex >= this.columns.Count - 1)
                                break;

                            cellIndex++;
                            date = date.AddDays(1d);
                            this.columns.GetCell(cellIndex).SetHasMore(true);
                        }
                    }
                    else
                    {
                        dayCell.SetHasMore(true);
                    }
                }
                catch
                {
                    // Any failure while flagging cells also gives null.
                    return null;
                }
                return item;
            }

            if (createNew)
            {
                item = new AppointmentItem(appointment, this.rowHeight, (int)this.Interval, false, this.effectiveView, dayCell.GetDate(), this);
                item.Font = font;
                item.Top = y;
                this.appointmentItems.Add(item);

                if (appointment.Selected)
                    item.SetState(AppointmentState.Focus);
                else
                    item.SetState(AppointmentState.Normal);

                item.ShowTimes = this.show_times;

                // Whole days are counted by truncation, so a 23-hour appointment is single-day and
                // one of exactly 24 hours is multi-day.
                if ((int)appointment.Duration.TotalDays >= 1)
                    item.IsMultiDay = true;
                else
                    item.IsMultiDay = false;
            }
            else
            {
                // A reused item carries state from its last placement, so every visible property
                // is reassigned here, including bounds, colors and the dragging and sizing flags;
                // any further per-placement property needs the same reset.
                item = (AppointmentItem)this.appointmentItems[this.AppointmentItemIndex];

                if (appointment.Selected)
                    item.SetState(AppointmentState.Focus);
                else
                    item.SetState(AppointmentState.Normal);

                item.Font = font;
                item.SetAppointment(appointment);
                item.Bounds = Rectangle.Empty;
                item.SetSlotsPerHour(60 / (int)this.interval);
                item.Date = date;
                item.Width = dayCell.Bounds.Width;
                item.ItemHeight = this.rowHeight;
                item.Top = y;
                item.SetVisible(true);
                item.SetNeedsPaint(true);
                item.SetView(ScheduleView.MonthView);
                item.SetDragging(false);
                item.SetSizing(false);
                item.ShowTimes = this.show_times;
                item.BackColor = Color.Empty;
                item.ForeColor = Color.Empty;

                if ((int)appointment.Duration.TotalDays >= 1)
                    item.IsMultiDay = true;
                else
                    item.IsMultiDay = false;

                item.InMonthCell = true;
            }

            this.AppointmentItemIndex++;
            return item;
        }

        /// <summary>
        /// Places one appointment in a day-view column as a pooled AppointmentItem, spanning
        /// slotCount slots from startSlot. When dayCell is null nothing is placed, but
        /// AppointmentItemIndex still advances, leaving the pooled item at that position untouched.
        /// </summary>
        internal void AddDayViewItem(ScheduleAppointment appointment, DateTime date, int startSlot, int slotCount, ScheduleColumn dayCell)
        {
            bool createNew = false;
            if (this.AppointmentItemIndex >= this.appointmentItems.Count)
                createNew = true;

            if (dayCell != null)
            {
                if (createNew)
                {
                    AppointmentItem item = new AppointmentItem(appointment, this.rowHeight, (int)this.interval, false, this.effectiveView, date, this);
                    item.Font = this.DayFont;
                    item.InMonthCell = false;
                    // Offsets are minutes from the start of the day. With minuteInterval 30,
                    // startSlot 18 and slotCount 2, the item spans 540 to 600 minutes, that is
                    // 9:00 to 10:00; TimeSpan accepts minute values above 59.
                    item.SetStartOffset(new TimeSpan(0, startSlot * this.minuteInterval, 0));
                    item.SetEndOffset(new TimeSpan(0, (startSlot + slotCount) * this.minuteInterval, 0));

                    // Only grouped views take the column's owner; otherwise the owner is cleared
                    // so a recycled item drops any earlier owner.
                    if (this.GroupAppointments)
                        item.SetOwner(dayCell.GetOwner());
                    else
                        item.SetOwner(null);

                    if (appointment.Selected)
                        item.SetState(AppointmentState.Focus);
                    else
                        item.SetState(AppointmentState.Normal);

                    this.appointmentItems.Add(item);
                }
                else
                {
                    // Same reset as in the month view: every placement-dependent property is
                    // reassigned, because the item may come from another view or date.
                    AppointmentItem item = (AppointmentItem)this.appointmentItems[this.AppointmentItemIndex];
                    item.Font = this.DayFont;
                    item.SetView(this.effectiveView);
                    item.SetAppointment(appointment);
                    item.Bounds = Rectangle.Empty;
                    item.SetSlotsPerHour(60 / (int)this.interval);
                    item.Date = date;
                    item.Width = dayCell.Bounds.Width;
                    item.ItemHeight = this.rowHeight;
                    item.SetVisible(true);
                    item.SetNeedsPaint(true);
                    item.SetStartOffset(new TimeSpan(0, startSlot * this.minuteInterval, 0));
                    item.SetEndOffset(new TimeSpan(0, (startSlot + slotCount) * this.minuteInterval, 0));
                    item.BackColor = Color.Empty;
                    item.ForeColor = Color.Empty;

                    if (this.GroupAppointments)
                        item.SetOwner(dayCell.GetOwner());
                    else
                        item.SetOwner(null);

                    if (appointment.Selected)
                        item.SetState(AppointmentState.Focus);
                    else
                        item.SetState(AppointmentState.Normal);

                    item.InMonthCell = false;
                }
            }

            this.AppointmentItemIndex++;
        }

        /// <summary>
        /// Shows a DateTip label reporting how many appointments did not fit. Labels are pooled
        /// like appointment items: new ones are added both to hidden_labels and to Controls, and
        /// reused ones get a new date, count and mode. A null entry in the pool makes the call
        /// return without placing a label or advancing hidden_label_index.
        /// </summary>
        private void AddHiddenLabel(DateTime date, int count, Rectangle bounds, HiddenAppointmentMode mode)
        {
            bool createNew = false;
            if (this.hidden_label_index >= this.hidden_labels.Count)
                createNew = true;

            DateTip label = null;

            if (createNew)
            {
                label = new DateTip(this, date, count, mode);
                this.hidden_labels.Add(label);
                this.Controls.Add(label);
            }
            else
            {
                label = (DateTip)this.hidden_labels[this.hidden_label_index];

                if (label != null)
                {
                    label.Date = date;
                    label.SetCount(count);
                    label.Mode = mode;
                }
                else
                {
                    return;
                }
            }

            label.Bounds = bounds;
            // BringToFront keeps the label above the other child controls.
            label.BringToFront();
            this.hidden_label_index++;
        }

        /// <summary>
        /// Specifies the behavior of the label indicating more appointments.
        /// </summary>
        [Description("The behavior of the label indicating more appointments"), DefaultValue(HiddenAppointmentMode.Automatic), Category("Behavior")]
        public HiddenAppointmentMode HiddenAppointmentMode
        {
            get
            {
                return this.hiddenAppointmentMode;
            }
            set
            {
                // Enum.IsDefined rejects integers cast to the enum that name no member, for
                // example (HiddenAppointmentMode)99.
                if (!Enum.IsDefined(typeof(HiddenAppointmentMode), value))
                    throw new InvalidEnumArgumentException();

                if (this.hiddenAppointmentMode != value)
                {
                    // A change only marks layout as pending and repaints.
                    this.hiddenAppointmentMode = value;
                    this.layoutPending = true;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Returns the next pooled item for the all-day banner, taken from allDayItems at
        /// banner_item_index, and always advances that index. Banner items are multi-day, show
        /// times, use DayFont and are dated at the appointment's start.
        /// </summary>
        internal AppointmentItem GetBannerItem(ScheduleAppointment appointment)
        {
            AppointmentItem item = null;
            bool createNew = false;
            if (this.banner_item_index >= this.allDayItems.Count)
                createNew = true;

            if (createNew)
            {
                // New banner items are created with ScheduleView.MonthView as their view; reused
                // ones keep whatever view they already had.
                item = new AppointmentItem(appointment, this.rowHeight, (int)this.interval, true, ScheduleView.MonthView, appointment.StartTime, this);
                item.Font = this.DayFont;

                if (appointment.Selected)
                    item.SetState(AppointmentState.Focus);
                else
                    item.SetState(AppointmentState.Normal);

                item.InMonthCell = false;
                item.Bounds = Rectangle.Empty;
                item.IsMultiDay = true;
                item.ShowTimes = true;
                this.allDayItems.Add(item);
            }
            else
            {
                item = (AppointmentItem)this.allDayItems[this.banner_item_index];
                item.SetState(AppointmentState.Normal);
                item.Font = this.DayFont;

                if (appointment.Selected)
                    item.SetState(AppointmentState.Focus);
                else
                    item.SetState(AppointmentState.Normal);

                item.InMonthCell = false;
                item.Bounds = Rectangle.Empty;
                item.SetAppointment(appointment);
                item.SetSlotsPerHour(60 / (int)this.interval);
                item.Date = appointment.StartTime;
                item.ItemHeight = this.rowHeight;
                item.SetVisible(true);
                item.SetNeedsPaint(true);
                item.SetDragging(false);
                item.IsMultiDay = true;
                item.ShowTimes = true;
                item.SetSizing(false);
                item.BackColor = Color.Empty;
                item.ForeColor = Color.Empty;
            }

            this.banner_item_index++;
            return item;
        }

        /// <summary>
        /// Rebuilds time_font from DayFont's family and the TriState flags of time_format_style.
        /// Only TriState.True adds a style, so any other value leaves it off. The old font is
        /// disposed before it is replaced.
        /// </summary>
        private void UpdateTimeFont()
        {
            FontStyle style = FontStyle.Regular;
            string familyName = this.DayFont.FontFamily.Name;

            if (this.time_format_style.FontUnderline == TriState.True)
                style |= FontStyle.Underline;

            if (this.time_format_style.FontBold == TriState.True)
                style |= FontStyle.Bold;

            if (this.time_format_style.FontItalic == TriState.True)
                style |= FontStyle.Italic;

            if (this.time_format_style.FontStrikeout == TriState.True)
                style |= FontStyle.Strikeout;

            if (this.time_font != null)
            {
                this.time_font.Dispose();
                this.time_font = null;
            }

            // For any interval other than sixty minutes, the time font is twice the day font, with
            // the point size truncated first: 8.25 points becomes 16. At sixty minutes the exact
            // size is kept.
            if (this.interval != Interval.SixtyMinutes)
            {
                int size = (int)this.DayFont.SizeInPoints * 2;
                this.time_font = new Font(familyName, size, style);
                return;
            }

            this.time_font = new Font(familyName, this.DayFont.SizeInPoints, style);
        }

        /// <summary>
        /// The maximum allowable date.
        /// </summary>
        [Editor(typeof(Janus.Windows.Schedule.Design.DateTimeEditor), typeof(System.Drawing.Design.UITypeEditor)), Localizable(true), Description("The maximum allowable date"), TypeConverter(typeof(DateTimeConverter))]
        public DateTime MaxDate
        {
            get
            {
                return this.maxDate;
            }
            set
            {
                // The stored value keeps only the date, so a value with a time of day differs from
                // it and re-runs the checks and the changed event even when the date is the same.
                if (this.maxDate != value)
                {
                    // Limits: not before minDate, and not after the last day of year 9998, which
                    // is also the default that ResetMaxDate assigns.
                    if (value.Date < this.minDate)
                        throw new ArgumentOutOfRangeException("MaxDate");

                    if (value.Date > new DateTime(9998, 12, 31))
                        throw new ArgumentOutOfRangeException(value.ToShortDateString() + " is not a valid value for MaxDate.");

                    this.maxDate = value.Date;
                    this.OnMaxDateChanged(EventArgs.Empty);

                    // If the range from minDate to maxDate holds fewer whole weeks than Weeks,
                    // Weeks shrinks to the weeks needed, rounding up: 20 days gives 20 / 7 = 2
                    // with remainder 6, so Weeks becomes 3.
                    int days = (int)this.maxDate.Subtract(this.minDate).TotalDays;

                    if (days / 7 < this.m_weeks)
                    {
                        int weeks = days / 7;
                        if (days % 7 != 0)
                            weeks++;

                        this.Weeks = weeks;
                    }

                    // When the first displayed date lies past the new limit, Date is moved to
                    // maxDate and the method returns, skipping the InvalidateLayout call below.
                    if (this.maxDate < this.firstDate)
                    {
                        this.Date = this.maxDate;
                        return;
                    }

                    this.InvalidateLayout();
                }
            }
        }

        /// <summary>
        /// Resets the MaxDate property to its default value.
        /// </summary>
        public void ResetMaxDate()
        {
            // The default is the last day one year before DateTime.MaxValue, matching the upper
            // limit checked in the setter.
            this.MaxDate = DateTime.MaxValue.Date.AddYears(-1);
        }

        /// <summary>
        /// Indicates whether the MaxDate property should be persisted.
        /// </summary>
        public bool ShouldSerializeMaxDate()
        {
            // MaxDate is persisted only when it differs from that same default, so a designer
            // writes it only after a change.
            return !this.maxDate.Equals(DateTime.MaxValue.Date.AddYears(-1));
        }

        #endregion

    }
}
