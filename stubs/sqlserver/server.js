#!/usr/bin/env node
// A stand-in for SQL Server, for tests and tries. It speaks just enough TDS (the protocol of
// System.Data.SqlClient) on 127.0.0.1: pre-login without encryption, login (any user/password),
// SQL batches, RPC (sp_executesql with parameters; any other procedure is "not found", error 2812),
// transaction requests, attention; result sets, row counts and errors. The SQL itself is run by
// the npm package alasql, one alasql database per database name (see sqlrun.js); it is not SQL Server.
//
//   node stubs/sqlserver/server.js [--port N] [--verbose] [file.sql ...]
// Port: --port, else env SQLSERVER_STUB_PORT, else 14330. Prints "listening 127.0.0.1:PORT" when ready.
// SQL files are run at start; "USE db" and "GO" lines pick the database / split batches.
// Env: SQLSERVER_STUB_VERBOSE=1 logs each batch and error to stderr; SQLSERVER_STUB_DUMP=1 dumps TDS in hex.
// Not SQL Server: no stored procedures, no security, no isolation between connections (a transaction
// is a snapshot of its database, restored on rollback), T-SQL only as far as alasql and the shims in
// sqlrun.js go; data lives in memory until the process ends.
'use strict';
const net = require('net');
const fs = require('fs');
const sql = require('./sqlrun');

// ---------- TDS constants ----------
const PKT = { BATCH: 1, RPC: 3, REPLY: 4, ATTN: 6, TM: 14, LOGIN7: 16, PRELOGIN: 18 };
const TOK = { COLMETADATA: 0x81, ERROR: 0xaa, INFO: 0xab, LOGINACK: 0xad, ROW: 0xd1, ENVCHANGE: 0xe3, DONE: 0xfd, DONEPROC: 0xfe, DONEINPROC: 0xff, RETURNSTATUS: 0x79 };
const DONE_MORE = 0x1, DONE_ERROR = 0x2, DONE_INXACT = 0x4, DONE_COUNT = 0x10, DONE_ATTN = 0x20;
// Chinese_PRC_CI_AS (LCID 0x0804, code page 936): the ERP's collation; strings are sent as NVARCHAR anyway
const COLLATION = Buffer.from([0x04, 0x08, 0xd0, 0x00, 0x00]);
const SERVER_NAME = 'SQLSTUB';

// ---------- a small growable writer ----------
class W {
  constructor() { this.b = Buffer.alloc(256); this.n = 0; }
  need(k) { if (this.n + k > this.b.length) { const nb = Buffer.alloc(Math.max(this.b.length * 2, this.n + k)); this.b.copy(nb, 0, 0, this.n); this.b = nb; } }
  u8(v) { this.need(1); this.b[this.n++] = v & 0xff; return this; }
  u16(v) { this.need(2); this.b.writeUInt16LE(v & 0xffff, this.n); this.n += 2; return this; }
  u16be(v) { this.need(2); this.b.writeUInt16BE(v, this.n); this.n += 2; return this; }
  u32(v) { this.need(4); this.b.writeUInt32LE(v >>> 0, this.n); this.n += 4; return this; }
  u32be(v) { this.need(4); this.b.writeUInt32BE(v >>> 0, this.n); this.n += 4; return this; }
  i32(v) { this.need(4); this.b.writeInt32LE(v, this.n); this.n += 4; return this; }
  i64(v) { this.need(8); this.b.writeBigInt64LE(BigInt(v), this.n); this.n += 8; return this; }
  f64(v) { this.need(8); this.b.writeDoubleLE(v, this.n); this.n += 8; return this; }
  bytes(buf) { this.need(buf.length); buf.copy(this.b, this.n); this.n += buf.length; return this; }
  bvarchar(s) { const b = Buffer.from(s || '', 'utf16le'); return this.u8(b.length / 2).bytes(b); }
  usvarchar(s) { const b = Buffer.from(s || '', 'utf16le'); return this.u16(b.length / 2).bytes(b); }
  buf() { return this.b.subarray(0, this.n); }
}

// ---------- a reader over one request message ----------
class R {
  constructor(b, o = 0) { this.b = b; this.o = o; }
  u8() { return this.b[this.o++]; }
  u16() { const v = this.b.readUInt16LE(this.o); this.o += 2; return v; }
  u32() { const v = this.b.readUInt32LE(this.o); this.o += 4; return v; }
  i32() { const v = this.b.readInt32LE(this.o); this.o += 4; return v; }
  take(k) { const v = this.b.subarray(this.o, this.o + k); this.o += k; return v; }
  ucs2(chars) { return this.take(chars * 2).toString('utf16le'); }
  eof() { return this.o >= this.b.length; }
}

// ---------- tokens ----------
function envchange(w, type, nv, ov) {
  const t = new W().u8(type);
  if (Buffer.isBuffer(nv) || Buffer.isBuffer(ov)) { nv = nv || Buffer.alloc(0); ov = ov || Buffer.alloc(0); t.u8(nv.length).bytes(nv).u8(ov.length).bytes(ov); }
  else t.bvarchar(nv).bvarchar(ov);
  w.u8(TOK.ENVCHANGE).u16(t.n).bytes(t.buf());
}
function done(w, c, tok, status, cmd, count) {
  w.u8(tok).u16(status).u16(cmd || 0);
  if (c.tds >= 0x72) w.i64(count || 0); else w.u32(count || 0);
}
function errorToken(w, c, err) {
  const t = new W().i32(err.number).u8(1).u8(err.cls || 16).usvarchar(err.message).bvarchar(SERVER_NAME).bvarchar(err.proc || '');
  if (c.tds >= 0x72) t.i32(1); else t.u16(1);
  w.u8(TOK.ERROR).u16(t.n).bytes(t.buf());
}
function infoToken(w, c, number, msg) {
  const t = new W().i32(number).u8(1).u8(0).usvarchar(msg).bvarchar(SERVER_NAME).bvarchar('');
  if (c.tds >= 0x72) t.i32(1); else t.u16(1);
  w.u8(TOK.INFO).u16(t.n).bytes(t.buf());
}

// column kinds from sqlrun -> TYPE_INFO and values
function colmetadata(w, c, cols) {
  w.u8(TOK.COLMETADATA).u16(cols.length);
  for (const col of cols) {
    if (c.tds >= 0x72) w.u32(0); else w.u16(0); // user type
    w.u16(0x0001 | 0x0008); // nullable, updateable unknown
    switch (col.kind) {
      case 'int': w.u8(0x26).u8(col.big ? 8 : 4); break; // INTN
      case 'float': w.u8(0x6d).u8(8); break; // FLTN
      case 'decimal': w.u8(0x6a).u8(17).u8(38).u8(col.scale); break; // DECIMALN
      case 'bit': w.u8(0x68).u8(1); break; // BITN
      case 'date': w.u8(0x6f).u8(8); break; // DATETIMN
      case 'bin': w.u8(0xa5).u16(0xffff); break; // VARBINARY(MAX)
      default: w.u8(0xe7).u16(col.max ? 0xffff : 8000).bytes(COLLATION); // NVARCHAR(4000|MAX)
    }
    w.bvarchar(col.name);
  }
}
function plp(w, buf) {
  if (buf === null) { w.u32(0xffffffff).u32(0xffffffff); return; }
  w.i64(buf.length); if (buf.length) w.u32(buf.length).bytes(buf); w.u32(0);
}
function row(w, cols, vals) {
  w.u8(TOK.ROW);
  cols.forEach((col, i) => {
    const v = vals[i];
    switch (col.kind) {
      case 'int': if (v === null) w.u8(0); else if (col.big) w.u8(8).i64(Math.trunc(v)); else w.u8(4).i32(v); break;
      case 'float': if (v === null) w.u8(0); else w.u8(8).f64(v); break;
      case 'bit': if (v === null) w.u8(0); else w.u8(1).u8(v ? 1 : 0); break;
      case 'decimal': {
        if (v === null) { w.u8(0); break; }
        let n = BigInt(Math.round(Math.abs(v) * 10 ** col.scale));
        w.u8(17).u8(v < 0 ? 0 : 1);
        for (let k = 0; k < 16; k++) { w.u8(Number(n & 0xffn)); n >>= 8n; }
        break;
      }
      case 'date': {
        if (v === null) { w.u8(0); break; }
        let days = Math.round((Date.UTC(v.y, v.mo - 1, v.d) - Date.UTC(1900, 0, 1)) / 864e5);
        let ticks = Math.round(((v.h * 60 + v.mi) * 60 + v.s) * 300 + v.ms * 0.3);
        if (ticks >= 25920000) { ticks -= 25920000; days++; }
        w.u8(8).i32(days).u32(ticks);
        break;
      }
      case 'bin': plp(w, v); break;
      default:
        if (col.max) plp(w, v === null ? null : Buffer.from(v, 'utf16le'));
        else if (v === null) w.u16(0xffff);
        else { const b = Buffer.from(v, 'utf16le'); w.u16(b.length).bytes(b); }
    }
  });
}

// ---------- parameter values (RPC) ----------
const fixedLen = { 0x30: 1, 0x32: 1, 0x34: 2, 0x38: 4, 0x7f: 8, 0x3b: 4, 0x3e: 8, 0x3d: 8, 0x3a: 4, 0x3c: 8, 0x7a: 4, 0x1f: 0 };
function readTypeInfo(r) {
  const t = { type: r.u8() };
  if (t.type in fixedLen) t.len = fixedLen[t.type];
  else if ([0x24, 0x26, 0x68, 0x6d, 0x6e, 0x6f].includes(t.type)) t.max = r.u8();
  else if (t.type === 0x6a || t.type === 0x6c) { t.max = r.u8(); t.prec = r.u8(); t.scale = r.u8(); }
  else if (t.type === 0x28) { /* DATEN */ }
  else if ([0x29, 0x2a, 0x2b].includes(t.type)) t.scale = r.u8();
  else if ([0xa5, 0xa7, 0xad, 0xaf, 0xe7, 0xef].includes(t.type)) { t.max = r.u16(); if ([0xa7, 0xaf, 0xe7, 0xef].includes(t.type)) t.coll = r.take(5); t.plp = t.max === 0xffff; t.short = true; }
  else if ([0x22, 0x23, 0x63].includes(t.type)) { t.max = r.u32(); if (t.type !== 0x22) t.coll = r.take(5); t.long = true; }
  else throw new sql.SqlError(8016, `The parameter type 0x${t.type.toString(16)} is not supported by this SQL Server stand-in.`);
  return t;
}
function readValueBytes(r, t) {
  if (t.len !== undefined) return t.len === 0 ? null : r.take(t.len);
  if (t.plp) {
    const lo = r.u32(), hi = r.u32();
    if (lo === 0xffffffff && hi === 0xffffffff) return null;
    const parts = []; for (let n = r.u32(); n; n = r.u32()) parts.push(r.take(n));
    return Buffer.concat(parts);
  }
  if (t.long) { const n = r.u32(); return n === 0xffffffff ? null : r.take(n); }
  if (t.short) { const n = r.u16(); return n === 0xffff ? null : r.take(n); }
  const n = r.u8(); return n === 0 ? null : r.take(n);
}
function decodeValue(t, b) {
  if (b === null) return null;
  const ty = t.type;
  switch (ty) {
    case 0x30: case 0x32: case 0x34: case 0x38: case 0x7f: case 0x26: case 0x68:
      return b.length === 1 ? b[0] : b.length === 2 ? b.readInt16LE(0) : b.length === 4 ? b.readInt32LE(0) : Number(b.readBigInt64LE(0));
    case 0x3b: case 0x3e: case 0x6d: return b.length === 4 ? b.readFloatLE(0) : b.readDoubleLE(0);
    case 0x3c: case 0x7a: case 0x6e: return b.length === 4 ? b.readInt32LE(0) / 1e4 : (b.readInt32LE(0) * 4294967296 + b.readUInt32LE(4)) / 1e4;
    case 0x6a: case 0x6c: { let n = 0n; for (let k = b.length - 1; k >= 1; k--) n = (n << 8n) | BigInt(b[k]); return (b[0] ? 1 : -1) * Number(n) / 10 ** t.scale; }
    case 0x3d: case 0x3a: case 0x6f: { // DATETIME / SMALLDATETIME
      const days = b.length === 8 ? b.readInt32LE(0) : b.readUInt16LE(0);
      const ms = b.length === 8 ? Math.round(b.readUInt32LE(4) / 0.3) : b.readUInt16LE(2) * 60000;
      return utcString(Date.UTC(1900, 0, 1) + days * 864e5 + ms);
    }
    case 0x28: case 0x2a: case 0x2b: { // DATE / DATETIME2 / DATETIMEOFFSET: [time] date(3)
      const tl = ty === 0x28 ? 0 : timeLen(t.scale);
      const time = tl ? Number(b.readUIntLE(0, tl)) / 10 ** t.scale * 1000 : 0;
      const days = b.readUIntLE(tl, 3);
      return utcString((days - 719162) * 864e5 + time);
    }
    case 0x29: return utcString(Number(b.readUIntLE(0, timeLen(t.scale))) / 10 ** t.scale * 1000).slice(11, 19);
    case 0x24: { const h = b.toString('hex'); const s = (i, j) => h.slice(i, j); const rev = (x) => x.match(/../g).reverse().join('');
      return `${rev(s(0, 8))}-${rev(s(8, 12))}-${rev(s(12, 16))}-${s(16, 20)}-${s(20)}`.toUpperCase(); }
    case 0xe7: case 0xef: case 0x63: return b.toString('utf16le');
    case 0xa7: case 0xaf: case 0x23: return new TextDecoder('gbk').decode(b);
    case 0xa5: case 0xad: case 0x22: return sql.toBin(b);
  }
  return null;
}
const timeLen = (s) => (s <= 2 ? 3 : s <= 4 ? 4 : 5);
function utcString(ms) { const d = new Date(ms); return sql.fmtDate({ y: d.getUTCFullYear(), mo: d.getUTCMonth() + 1, d: d.getUTCDate(), h: d.getUTCHours(), mi: d.getUTCMinutes(), s: d.getUTCSeconds(), ms: d.getUTCMilliseconds() }); }

// ---------- connection ----------
let spidSeq = 51;
class Conn {
  constructor(sock) {
    this.sock = sock; this.spid = spidSeq++; this.tds = 0x74000004 >>> 24; this.packetSize = 4096;
    this.db = 'master'; this.pktId = 1; this.buf = Buffer.alloc(0); this.msg = []; this.msgType = 0; this.txn = null; this.txnSeq = 0;
    sock.on('data', (d) => this.onData(d));
    sock.on('error', () => {});
    sock.on('close', () => { if (this.txn) { sql.restore(this.txn.snap); this.txn = null; } sql.dropTemps(this); });
  }
  onData(d) {
    this.buf = this.buf.length ? Buffer.concat([this.buf, d]) : d;
    while (this.buf.length >= 8) {
      const len = this.buf.readUInt16BE(2);
      if (len < 8) { this.sock.destroy(); return; }
      if (this.buf.length < len) break;
      const type = this.buf[0], status = this.buf[1];
      if (!this.msg.length) {
        this.msgType = type;
        if (status & 0x08) { if (this.txn) { sql.restore(this.txn.snap); this.txn = null; } sql.dropTemps(this); } // reset connection (pool)
      }
      this.msg.push(this.buf.subarray(8, len));
      this.buf = this.buf.subarray(len);
      if (status & 0x01) {
        const payload = Buffer.concat(this.msg); this.msg = [];
        if (process.env.SQLSERVER_STUB_DUMP) console.error("REQ", this.msgType, payload.toString("hex"));
        try { this.handle(this.msgType, payload); } catch (e) {
          console.error('[sqlserver-stub] internal error:', e && e.stack || e);
          const w = new W(); errorToken(w, this, e instanceof sql.SqlError ? e : new sql.SqlError(50000, 'SQL Server stand-in: ' + (e && e.message || e)));
          done(w, this, TOK.DONE, DONE_ERROR, 0, 0); this.send(w.buf());
        }
      }
    }
  }
  send(payload, type = PKT.REPLY) {
    const max = this.packetSize - 8;
    let off = 0;
    do {
      const chunk = payload.subarray(off, off + max); off += chunk.length;
      const h = Buffer.alloc(8);
      h[0] = type; h[1] = off >= payload.length ? 1 : 0; h.writeUInt16BE(chunk.length + 8, 2); h.writeUInt16BE(this.spid, 4); h[6] = this.pktId++ & 0xff;
      if (process.env.SQLSERVER_STUB_DUMP) console.error("RSP", chunk.toString("hex"));
      this.sock.write(Buffer.concat([h, chunk]));
    } while (off < payload.length);
  }
  handle(type, p) {
    switch (type) {
      case PKT.PRELOGIN: return this.prelogin();
      case PKT.LOGIN7: return this.login(p);
      case PKT.BATCH: { const r = this.skipHeaders(p); return this.batch(r.b.subarray(r.o).toString('utf16le'), null, false); }
      case PKT.RPC: return this.rpc(this.skipHeaders(p));
      case PKT.ATTN: { const w = new W(); done(w, this, TOK.DONE, DONE_ATTN, 0, 0); return this.send(w.buf()); }
      case PKT.TM: return this.tm(this.skipHeaders(p));
      default: console.error('[sqlserver-stub] unsupported packet type', type); this.sock.destroy();
    }
  }
  skipHeaders(p) { // ALL_HEADERS (TDS 7.2+): total length includes itself
    const r = new R(p);
    if (this.tds >= 0x72 && p.length >= 4) { const n = p.readUInt32LE(0); if (n >= 4 && n <= p.length) r.o = n; }
    return r;
  }
  prelogin() {
    // options: VERSION, ENCRYPTION (NOT_SUP), INSTOPT, THREADID, MARS
    const opts = [[0, Buffer.from([14, 0, 0x07, 0xe4, 0, 0])], [1, Buffer.from([2])], [2, Buffer.from([0])], [3, Buffer.alloc(0)], [4, Buffer.from([0])]];
    const w = new W(); let off = opts.length * 5 + 1;
    for (const [t, d] of opts) { w.u8(t).u16be(off).u16be(d.length); off += d.length; }
    w.u8(0xff); for (const [, d] of opts) w.bytes(d);
    this.send(w.buf());
  }
  login(p) {
    const tdsVersion = p.readUInt32LE(4), pkt = p.readUInt32LE(8);
    this.tdsVersion = tdsVersion; this.tds = tdsVersion >>> 24;
    const str = (at) => p.subarray(p.readUInt16LE(at), p.readUInt16LE(at) + p.readUInt16LE(at + 2) * 2).toString('utf16le');
    const user = str(40), app = str(48), dbname = str(68);
    this.db = dbname || 'master';
    sql.useDb(this.db);
    const size = pkt >= 512 && pkt <= 32767 ? pkt : 4096;
    const w = new W();
    envchange(w, 1, this.db, 'master');
    infoToken(w, this, 5701, `Changed database context to '${this.db}'.`);
    envchange(w, 7, COLLATION, null);
    envchange(w, 2, 'us_english', '');
    const la = new W().u8(1).u32be(tdsVersion).bvarchar('Microsoft SQL Server').u8(14).u8(0).u8(0x07).u8(0xe4);
    w.u8(TOK.LOGINACK).u16(la.n).bytes(la.buf());
    envchange(w, 4, String(size), '4096');
    done(w, this, TOK.DONE, 0, 0, 0);
    this.send(w.buf());
    this.packetSize = size;
    sql.log(`login spid=${this.spid} user=${user} app=${app} db=${this.db} tds=${tdsVersion.toString(16)} packet=${size}`);
  }
  // runs SQL and writes the tokens; inProc: the reply of an RPC (DONEINPROC ... DONEPROC)
  batch(text, params, inProc, w = new W()) {
    sql.log(`spid ${this.spid} [${this.db}]`, text.length > 300 ? text.slice(0, 300) + '…' : text, params ? JSON.stringify(params).slice(0, 300) : '');
    const { results, error } = sql.runBatch(this, text, params);
    const tok = inProc ? TOK.DONEINPROC : TOK.DONE, xact = this.txn ? DONE_INXACT : 0;
    let wrote = 0, lastDone = -1;
    for (const res of results) {
      if (res.kind === 'rows') {
        colmetadata(w, this, res.columns);
        for (const vals of res.rows) row(w, res.columns, vals);
        done(w, this, tok, DONE_MORE | DONE_COUNT | xact, 0xc1, res.rows.length); wrote++; lastDone = w.n;
      } else if (res.kind === 'count') { done(w, this, tok, DONE_MORE | DONE_COUNT | xact, res.cmd, res.count); wrote++; lastDone = w.n; }
      else if (res.kind === 'use') { sql.useDb(res.db); envchange(w, 1, res.db, ''); }
      else if (res.kind === 'tran') for (const e of res.env) envchange(w, ...e);
    }
    if (error) {
      errorToken(w, this, error);
      done(w, this, tok, DONE_ERROR | (inProc ? DONE_MORE : 0), 0, 0);
    } else if (lastDone !== w.n) done(w, this, tok, (inProc ? DONE_MORE : 0) | (this.txn ? DONE_INXACT : 0), 0, 0);
    else if (!inProc) w.b[w.n - (this.tds >= 0x72 ? 12 : 8)] &= ~DONE_MORE; // the last DONE must not say MORE
    if (!inProc) {
      this.send(w.buf());
    }
    return error;
  }
  rpc(r) {
    const w = new W();
    while (!r.eof()) {
      const nameLen = r.u16();
      let proc = nameLen === 0xffff ? { 10: 'sp_executesql', 13: 'sp_prepexec', 12: 'sp_execute' }[r.u16()] || 'sp_unknown' : r.ucs2(nameLen);
      r.u16(); // option flags
      const params = [];
      while (!r.eof() && r.b[r.o] !== 0x80 && r.b[r.o] !== 0xff && r.b[r.o] !== 0xfe) {
        const name = r.ucs2(r.u8()); r.u8(); // status flags
        const t = readTypeInfo(r);
        params.push({ name, value: decodeValue(t, readValueBytes(r, t)) });
      }
      if (!r.eof()) r.u8(); // batch separator
      let error = null;
      if (/^(\[?sys\]?\.)?sp_executesql$/i.test(proc)) {
        const stmt = params[0] ? String(params[0].value) : '';
        const vals = {};
        for (const p of params.slice(2)) vals[p.name.replace(/^@/, '')] = p.value;
        error = this.batch(stmt, vals, true, w);
      } else {
        proc = proc.replace(/^(\[?\w+\]?\.)*|[\[\]]/g, '');
        error = new sql.SqlError(2812, `Could not find stored procedure '${proc}'.`);
        error.proc = ''; errorToken(w, this, error);
        sql.log(`spid ${this.spid}: procedure ${proc} -> 2812`);
      }
      if (!error) w.u8(TOK.RETURNSTATUS).i32(0);
      done(w, this, TOK.DONEPROC, (error ? DONE_ERROR : 0) | (r.eof() ? 0 : DONE_MORE) | (this.txn ? DONE_INXACT : 0), 0xe0, 0);
    }
    this.send(w.buf());
  }
  // begin / commit / rollback now; returns the ENVCHANGEs to send ([type, new, old])
  tranOp(op) {
    if (op === 'begin') {
      if (this.txn) return [];
      const id = Buffer.alloc(8); id.writeUInt32LE(++this.txnSeq, 0); id.writeUInt32LE(this.spid, 4);
      this.txn = { id, snap: sql.snapshot(this.db) };
      return [[8, id, null]];
    }
    if (!this.txn) return [];
    if (op === 'rollback') sql.restore(this.txn.snap);
    const id = this.txn.id; this.txn = null;
    return [[op === 'commit' ? 9 : 10, null, id]];
  }
  tran(w, op) { for (const e of this.tranOp(op)) envchange(w, ...e); }
  tm(r) { // transaction manager request: 5 begin, 7 commit, 8 rollback, 9 save
    const req = r.u16(), w = new W();
    const ops = { 5: 'begin', 7: 'commit', 8: 'rollback' };
    if (req === 7 || req === 8) { // name, flags; flag 1: begin a new transaction as well
      const name = r.ucs2(r.u8()); const flags = r.eof() ? 0 : r.u8();
      if (name && req === 8) { /* rollback to a save point: treated as no-op */ }
      else { this.tran(w, ops[req]); if (flags & 1) this.tran(w, 'begin'); }
    } else if (ops[req]) this.tran(w, ops[req]);
    sql.log(`spid ${this.spid}: transaction request ${req}`);
    done(w, this, TOK.DONE, 0, 0, 0);
    this.send(w.buf());
  }
}

// ---------- start ----------
function main() {
  const args = process.argv.slice(2);
  let port = +(process.env.SQLSERVER_STUB_PORT || 14330);
  const files = [];
  for (let i = 0; i < args.length; i++) {
    if (args[i] === '--port') port = +args[++i];
    else if (args[i].startsWith('--port=')) port = +args[i].slice(7);
    else if (args[i] === '--verbose' || args[i] === '-v') sql.setVerbose(true);
    else files.push(args[i]);
  }
  for (const f of files) {
    const state = { db: 'master' };
    const text = fs.readFileSync(f, 'utf8').replace(/^\uFEFF/, '');
    for (const batch of text.split(/^[ \t]*GO[ \t]*;?[ \t]*$/im)) {
      if (!batch.trim()) continue;
      const { error } = sql.runBatch(state, batch, null);
      if (error) console.error(`[sqlserver-stub] ${f}: error ${error.number}: ${error.message}\n  in batch: ${batch.trim().slice(0, 200)}`);
    }
  }
  process.on('uncaughtException', (e) => console.error('[sqlserver-stub] uncaught:', e && e.stack || e));
  const server = net.createServer((s) => new Conn(s));
  server.on('error', (e) => { console.error('[sqlserver-stub]', e.message); process.exit(1); });
  server.listen(port, '127.0.0.1', () => console.log(`listening 127.0.0.1:${server.address().port}`));
}
main();
