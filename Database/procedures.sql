-- Database AWS_V5: the stored procedures the program calls (EXEC ... in its SQL text).
-- Written from what the callers send and read back (014 D_WorkOrder, D_Mtd; 013 D_Rpt_WeighingRecord).
USE [AWS_V5]
GO

-- Gives the work order inserted with this WOGUID its number: WO + yyyyMMdd + 4-digit sequence of the day
-- (so the newest number sorts last, as GetWorkOrderNo expects), and its place at the end of the queue.
CREATE PROCEDURE [dbo].[p_CreateWorkOrderNo]
	@WOGUID nvarchar(32)
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @Prefix nvarchar(20)
	DECLARE @Seq int
	SET @Prefix = 'WO' + CONVERT(varchar(8), GETDATE(), 112)
	SELECT @Seq = ISNULL(MAX(CAST(RIGHT(WorkOrderNo, 4) AS int)), 0)
		FROM t_MFG_WorkOrder WHERE WorkOrderNo LIKE @Prefix + '%' AND LEN(WorkOrderNo) = LEN(@Prefix) + 4
	UPDATE t_MFG_WorkOrder
		SET WorkOrderNo = @Prefix + RIGHT('0000' + CAST(@Seq + 1 AS varchar(10)), 4),
			SortID = id, UpdateTime = GETDATE()
		WHERE WOGUID = @WOGUID AND (WorkOrderNo IS NULL OR WorkOrderNo = '')
	-- the work order's recipe and feeding parameters (as 014 ImportWorkOrder1 copies them for imported orders)
	INSERT INTO t_MFG_WorkOrderFormula([WorkOrderNo],[ChannelNo],[ChannelType],[FormulaType],[MaterialNo],[MaterialWeight],[Speed2],[Speed3],[Tolerance],[DropDiff],[Inching])
	SELECT WorkOrderNo, t6.ChannelNo, t6.ChannelType, 'formula_D', t2.MaterialNo, t2.MaterialWeight, t4.Speed2, t4.Speed3, t4.Tolerance, t4.DropDiff, t4.Inching
		FROM t_MFG_WorkOrder t1
		LEFT JOIN t_MFG_FormulaEntry t2 ON t1.FormulaGUID = t2.MFormulaGUID
		LEFT JOIN t_MFG_Formula t3 ON t1.FormulaGUID = t3.[GUID]
		LEFT JOIN t_MFG_FormulaParameter t4 ON t3.FormulaCode = t4.FormulaCode AND ISNULL(t3.FormulaVersion, '') = ISNULL(t4.FormulaVersion, '') AND t1.MachineID = t4.MachineID AND t2.MaterialNo = t4.MaterialNo
		LEFT JOIN t_BAS_Buckets t5 ON t2.MaterialNo = t5.PartNo AND t1.MachineID = t5.MachineID
		LEFT JOIN t_BAS_MachineChannels t6 ON t5.MachineID = t6.MachineID AND t5.id = t6.BucketID
		WHERE t1.WOGUID = @WOGUID AND t4.MachineCode = t1.MachineCode
END
GO

-- Integrated mode: the same numbering (the work order tables carry BU_Code / MachineID there).
CREATE PROCEDURE [dbo].[p_ICreateWorkOrderNo]
	@WOGUID nvarchar(32)
AS
BEGIN
	SET NOCOUNT ON
	EXEC p_CreateWorkOrderNo @WOGUID
END
GO

-- Reports a work order's state to the MES. No MES is linked to this database: the report is written to
-- the interface log (IFType 'WriteData', IFCode 'WorkOrderState'), where the interface-log screen (M044) shows it.
CREATE PROCEDURE [dbo].[p_UpdateWorkOrderStateToMES]
	@WorkOrderNo nvarchar(50),
	@OrderState int,
	@MachineID int
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO t_SYS_InterfaceLog(MachineID, IFType, IFCode, IFParams, IFState, Notes, CreateTime)
	VALUES(@MachineID, 'WriteData', 'WorkOrderState',
		@WorkOrderNo + ',' + CAST(@OrderState AS varchar(10)) + ',' + CAST(@MachineID AS varchar(10)), 1,
		'work order ' + @WorkOrderNo + ' state ' + CAST(@OrderState AS varchar(10)), GETDATE())
END
GO

-- Runs the queued upload tasks of one kind (rows the callers put in t_SYS_UploadTasks when a call failed).
CREATE PROCEDURE [dbo].[p_ExecuteUploadTasks]
	@TaskCode nvarchar(100)
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @id int
	DECLARE @P1 nvarchar(100)
	DECLARE @P2 nvarchar(100)
	DECLARE @P3 nvarchar(100)
	SET @id = 0
	WHILE (1 = 1)
	BEGIN
		SET @id = 0
		SELECT TOP 1 @id = id, @P1 = Parameter1, @P2 = Parameter2, @P3 = Parameter3
			FROM t_SYS_UploadTasks WHERE TaskCode = @TaskCode AND TaskState = 0 ORDER BY id
		IF (@id = 0) BREAK
		IF (@TaskCode = 'p_UpdateWorkOrderStateToMES')
			EXEC p_UpdateWorkOrderStateToMES @P1, @P2, @P3
		UPDATE t_SYS_UploadTasks SET TaskState = 1, ExecuteTime = GETDATE() WHERE id = @id
	END
END
GO

-- Weighing records of a work order / time span / formula, for the weighing-record report:
-- result 1: the materials and their channels (MaterialNo, ChannelNo);
-- result 2: one row per batch: WorkOrderNo, FormulaCode, Batch, WeighTime, EPN (the material weighed out
-- of tolerance, or ''), one column per material named by its MaterialNo (grams), Total (grams).
CREATE PROCEDURE [dbo].[p_GetWeighingRecord]
	@WorkOrderNo nvarchar(50),
	@FromTime nvarchar(30),
	@ToTime nvarchar(30),
	@UHF int,
	@FormulaCode nvarchar(50)
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @Cols nvarchar(max)
	DECLARE @Sql nvarchar(max)
	SELECT r.WorkOrderNo, ISNULL(f.FormulaCode, '') AS FormulaCode, r.Batch, r.ChannelNo, r.MaterialNo,
			r.WeighingValue, r.IsError, r.WeighTime
		INTO #R
		FROM t_MFG_WeighingRecord r
		LEFT JOIN t_MFG_WorkOrder w ON w.WorkOrderNo = r.WorkOrderNo
		LEFT JOIN t_MFG_Formula f ON f.[GUID] = w.FormulaGUID
		WHERE r.IsValid = 1 AND r.WorkOrderNo <> 'ManualWeighed'
			AND (@WorkOrderNo = '' OR r.WorkOrderNo LIKE '%' + @WorkOrderNo + '%')
			AND (@FromTime = '' OR r.WeighTime >= CONVERT(datetime, @FromTime))
			AND (@ToTime = '' OR r.WeighTime <= DATEADD(minute, 1, CONVERT(datetime, @ToTime)))
			AND (@FormulaCode = '' OR f.FormulaCode = @FormulaCode)
	SELECT MaterialNo, MIN(ChannelNo) AS ChannelNo INTO #M FROM #R WHERE ISNULL(MaterialNo, '') <> '' GROUP BY MaterialNo
	SELECT MaterialNo, ChannelNo FROM #M ORDER BY ChannelNo, MaterialNo
	SET @Cols = ''
	SELECT @Cols = @Cols + ', SUM(CASE WHEN MaterialNo = ''' + REPLACE(MaterialNo, '''', '''''')
			+ ''' THEN WeighingValue * 1000 ELSE 0 END) AS [' + REPLACE(MaterialNo, ']', ']]') + ']'
		FROM #M ORDER BY ChannelNo, MaterialNo
	SET @Sql = 'SELECT WorkOrderNo, FormulaCode, Batch, MAX(WeighTime) AS WeighTime, '
		+ 'ISNULL(MAX(CASE WHEN IsError <> 0 THEN MaterialNo END), '''') AS EPN' + @Cols
		+ ', SUM(WeighingValue * 1000) AS Total FROM #R GROUP BY WorkOrderNo, FormulaCode, Batch ORDER BY MAX(WeighTime), WorkOrderNo, Batch'
	EXEC sp_executesql @Sql
	DROP TABLE #M
	DROP TABLE #R
END
GO

-- Integrated mode: the same report for one BU / machine.
CREATE PROCEDURE [dbo].[p_IGetWeighingRecord]
	@WorkOrderNo nvarchar(50),
	@FromTime nvarchar(30),
	@ToTime nvarchar(30),
	@UHF int,
	@FormulaCode nvarchar(50),
	@BU_Code nvarchar(50),
	@MachineID int
AS
BEGIN
	SET NOCOUNT ON
	EXEC p_GetWeighingRecord @WorkOrderNo, @FromTime, @ToTime, @UHF, @FormulaCode
END
GO

-- Material cost of a work order: per material, what the formula asked for, what was weighed, and the
-- stock the buckets holding it still have.
CREATE PROCEDURE [dbo].[p_GetWeighingRecordAndStock]
	@WorkOrderNo nvarchar(50),
	@MachineNum int
AS
BEGIN
	SET NOCOUNT ON
	SELECT wf.WorkOrderNo, wf.MaterialNo, MAX(wf.ChannelNo) AS ChannelNo,
		CAST(MAX(wf.MaterialWeight) * MAX(w.FinishBatchNum) AS decimal(18, 4)) AS PlanWeight,
		CAST(ISNULL((SELECT SUM(r.WeighingValue) FROM t_MFG_WeighingRecord r
			WHERE r.WorkOrderNo = wf.WorkOrderNo AND r.MaterialNo = wf.MaterialNo AND r.IsValid = 1), 0) AS decimal(18, 4)) AS WeighingWeight,
		CAST(ISNULL((SELECT SUM(s.SignedQty) FROM t_BAS_BucketStock s
			WHERE s.MaterialNo = wf.MaterialNo AND s.Validflag = 1), 0) AS decimal(18, 4)) AS StockQty
	FROM t_MFG_WorkOrderFormula wf
	JOIN t_MFG_WorkOrder w ON w.WorkOrderNo = wf.WorkOrderNo
	WHERE wf.WorkOrderNo = @WorkOrderNo
	GROUP BY wf.WorkOrderNo, wf.MaterialNo
	ORDER BY MAX(wf.ChannelNo)
END
GO
